// Stand-in for SQL Server, for PelriNia's own runs and tests only: it is no database server.
// It speaks the part of TDS (SQL Server's protocol) that Mono's SqlClient uses, without TLS
// (clients connect with Encrypt=false), and hands every statement to SQLite on the file it is
// given, so every result is computed by SQLite from the data. Only the few T-SQL forms that the
// project's SQL and SqlClient send are mapped: SET statements, @@Identity, TOP n and
// Information_Schema.Tables.
//
// Start: dotnet run --project stubs/SqlServer -- PORT DBFILE [SQLFILE]
// It listens on 127.0.0.1:PORT only (PORT 0 takes a free port), runs SQLFILE on DBFILE first
// when given, and prints "listening on 127.0.0.1,PORT" once it is ready.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace PelriNia.Stubs
{
    /// <summary>
    /// Accepts TDS connections on the loopback address, one background thread per client, and
    /// answers each request from SQLite: logins, SQL batches, sp_executesql calls and attention
    /// signals. Unlike SQL Server, it checks no credentials and keeps no databases, logins or
    /// procedures of its own. Each client gets its own SQLite connection to the same file, and
    /// error numbers, column types and the packet size are always sent in a few fixed forms.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] p_Args)
        {
            string l_ConnectionString = new SqliteConnectionStringBuilder { DataSource = p_Args[1] }.ToString();
            if (p_Args.Length > 2)
            {
                using (SqliteConnection l_Db = new SqliteConnection(l_ConnectionString))
                {
                    l_Db.Open();
                    SqliteCommand l_Command = l_Db.CreateCommand();
                    l_Command.CommandText = File.ReadAllText(p_Args[2]);
                    l_Command.ExecuteNonQuery();
                }
            }
            TcpListener l_Listener = new TcpListener(IPAddress.Loopback, int.Parse(p_Args[0]));
            l_Listener.Start();
            Console.WriteLine("listening on 127.0.0.1," + ((IPEndPoint)l_Listener.LocalEndpoint).Port);
            while (true)
            {
                TcpClient l_Client = l_Listener.AcceptTcpClient();
                new Thread(() => new TdsSession(l_Client, l_ConnectionString).Run()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>
    /// One client connection, with its own SQLite connection so that @@Identity sees that
    /// connection's last insert.
    /// </summary>
    public class TdsSession
    {
        #region Constants

        private const byte TOKEN_DONE = 0xFD;
        private const byte TOKEN_DONEPROC = 0xFE;
        private const byte TOKEN_DONEINPROC = 0xFF;
        private const ushort DONE_MORE = 0x01;
        private const ushort DONE_ERROR = 0x02;
        private const ushort DONE_COUNT = 0x10;
        private const ushort DONE_ATTN = 0x20;
        private const ushort CMD_SELECT = 0xC1;
        private const int PACKET_SIZE = 4096;
        // SQL_Latin1_General_CP1_CI_AS: LCID 1033 with its flags, then the sort id.
        private static readonly byte[] COLLATION = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        #endregion

        #region Initialisation

        private TcpClient i_Client;
        private Stream i_Stream;
        private SqliteConnection i_Db;
        private bool i_FmtOnly = false;
        private byte i_PacketId = 0;

        public TdsSession(TcpClient p_Client, string p_ConnectionString)
        {
            i_Client = p_Client;
            i_Stream = p_Client.GetStream();
            i_Db = new SqliteConnection(p_ConnectionString);
        }

        #endregion

        #region Messages

        public void Run()
        {
            try
            {
                i_Db.Open();
                byte l_Type, l_Status;
                byte[] l_Message;
                while ((l_Message = ReadMessage(out l_Type, out l_Status)) != null)
                {
                    // A pooled connection handed out again asks for its session to be reset.
                    if ((l_Status & 0x18) != 0)
                    {
                        i_FmtOnly = false;
                    }
                    BinaryWriter l_Out = new BinaryWriter(new MemoryStream());
                    switch (l_Type)
                    {
                        case 0x12: WritePreLogin(l_Out); break;
                        // The LOGIN7 message is not read, so any user name, password and database
                        // are accepted, where SQL Server would check them.
                        case 0x10: WriteLoginAck(l_Out); break;
                        case 0x01: RunBatch(l_Message, l_Out); break;
                        case 0x03: RunRpc(l_Message, l_Out); break;
                        // Every request has already been answered in full before the next message
                        // is read, so the attention is only acknowledged and nothing is cancelled.
                        case 0x06: WriteDone(l_Out, TOKEN_DONE, DONE_ATTN, 0, 0); break;
                        default:
                            WriteError(l_Out, "TDS message type 0x" + l_Type.ToString("X2") + " is not supported by the stand-in");
                            WriteDone(l_Out, TOKEN_DONE, DONE_ERROR, 0, 0);
                            break;
                    }
                    Send(((MemoryStream)l_Out.BaseStream).ToArray());
                }
            }
            catch (Exception l_Error)
            {
                // A closed connection ends quietly; any other fault ends this connection, not the
                // server.
                if (!(l_Error is IOException))
                {
                    Console.Error.WriteLine(l_Error);
                }
            }
            finally
            {
                i_Db.Dispose();
                i_Client.Close();
            }
        }

        private byte[] ReadMessage(out byte p_Type, out byte p_Status)
        {
            MemoryStream l_Message = new MemoryStream();
            p_Type = 0;
            p_Status = 0;
            byte[] l_Header;
            do
            {
                l_Header = ReadExactly(8);
                if (l_Header == null)
                {
                    return null;
                }
                if (l_Message.Length == 0)
                {
                    p_Type = l_Header[0];
                    p_Status = l_Header[1];
                }
                byte[] l_Payload = ReadExactly(((l_Header[2] << 8) | l_Header[3]) - 8);
                if (l_Payload == null)
                {
                    return null;
                }
                l_Message.Write(l_Payload, 0, l_Payload.Length);
            }
            while ((l_Header[1] & 0x01) == 0);
            return l_Message.ToArray();
        }

        private byte[] ReadExactly(int p_Count)
        {
            byte[] l_Buffer = new byte[p_Count];
            int l_Read = 0;
            while (l_Read < p_Count)
            {
                int l_Got = i_Stream.Read(l_Buffer, l_Read, p_Count - l_Read);
                if (l_Got == 0)
                {
                    return null;
                }
                l_Read += l_Got;
            }
            return l_Buffer;
        }

        /// <summary>
        /// Sends a tabular result (type 4) in packets of at most the packet size given at login.
        /// </summary>
        private void Send(byte[] p_Data)
        {
            int l_Offset = 0;
            do
            {
                int l_Length = Math.Min(PACKET_SIZE - 8, p_Data.Length - l_Offset);
                bool l_Last = l_Offset + l_Length == p_Data.Length;
                int l_Total = l_Length + 8;
                byte[] l_Header = { 0x04, (byte)(l_Last ? 1 : 0), (byte)(l_Total >> 8), (byte)l_Total, 0, 0x35, ++i_PacketId, 0 };
                i_Stream.Write(l_Header, 0, 8);
                i_Stream.Write(p_Data, l_Offset, l_Length);
                l_Offset += l_Length;
            }
            while (l_Offset < p_Data.Length);
            i_Stream.Flush();
        }

        #endregion

        #region Login

        /// <summary>
        /// Answers VERSION, ENCRYPTION "not supported" (so no TLS follows), INSTOPT, THREADID and
        /// MARS off.
        /// </summary>
        private void WritePreLogin(BinaryWriter p_Out)
        {
            byte[] l_Options = { 0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 0, 0x04, 0, 34, 0, 1, 0xFF };
            p_Out.Write(l_Options);
            p_Out.Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 });
        }

        private void WriteLoginAck(BinaryWriter p_Out)
        {
            // The database is always reported as master, whatever database the connection string
            // names.
            WriteEnvChange(p_Out, 1, "master", "master");
            p_Out.Write((byte)0xE3);
            p_Out.Write((ushort)8);
            p_Out.Write((byte)7);
            p_Out.Write((byte)5);
            p_Out.Write(COLLATION);
            p_Out.Write((byte)0);
            string l_Name = "SQLite stand-in";
            p_Out.Write((byte)0xAD);
            p_Out.Write((ushort)(1 + 4 + 1 + 2 * l_Name.Length + 4));
            p_Out.Write((byte)1);
            p_Out.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(p_Out, l_Name);
            p_Out.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            // The packet size is always announced as 4096, whatever size the client asked for,
            // where SQL Server normally grants the requested size.
            WriteEnvChange(p_Out, 4, PACKET_SIZE.ToString(), PACKET_SIZE.ToString());
            WriteDone(p_Out, TOKEN_DONE, 0, 0, 0);
        }

        #endregion

        #region Requests

        private void RunBatch(byte[] p_Message, BinaryWriter p_Out)
        {
            // The text follows the ALL_HEADERS block, whose first four bytes give its length.
            int l_Headers = BitConverter.ToInt32(p_Message, 0);
            string l_Sql = Encoding.Unicode.GetString(p_Message, l_Headers, p_Message.Length - l_Headers);
            bool l_Ok = Execute(l_Sql, new Dictionary<string, object>(), TOKEN_DONE, p_Out);
            WriteDone(p_Out, TOKEN_DONE, l_Ok ? (ushort)0 : DONE_ERROR, 0, 0);
        }

        /// <summary>
        /// Runs sp_executesql: the statement, the parameter declarations, then the typed values.
        /// </summary>
        private void RunRpc(byte[] p_Message, BinaryWriter p_Out)
        {
            BinaryReader l_In = new BinaryReader(new MemoryStream(p_Message));
            l_In.BaseStream.Position = l_In.ReadInt32();
            ushort l_NameLength = l_In.ReadUInt16();
            string l_Procedure = l_NameLength == 0xFFFF ? "#" + l_In.ReadUInt16() : Encoding.Unicode.GetString(l_In.ReadBytes(2 * l_NameLength));
            l_In.ReadUInt16();
            List<object> l_Values = new List<object>();
            Dictionary<string, object> l_Parameters = new Dictionary<string, object>();
            bool l_Ok;
            try
            {
                while (l_In.BaseStream.Position < p_Message.Length && p_Message[l_In.BaseStream.Position] < 0x80)
                {
                    string l_Name = Encoding.Unicode.GetString(l_In.ReadBytes(2 * l_In.ReadByte()));
                    // The parameter's status flags are skipped, so an output parameter gets no
                    // value back, unlike SQL Server.
                    l_In.ReadByte();
                    object l_Value = ReadValue(l_In);
                    l_Values.Add(l_Value);
                    if (l_Values.Count > 2)
                    {
                        l_Parameters[l_Name] = l_Value;
                    }
                }
                // Only sp_executesql, by name or by procedure id 10, is run. SQL Server would run
                // any procedure that exists.
                if (l_Procedure != "#10" && !l_Procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    throw new NotSupportedException("Could not find stored procedure '" + l_Procedure + "'.");
                }
                l_Ok = Execute((string)l_Values[0], l_Parameters, TOKEN_DONEINPROC, p_Out);
            }
            catch (Exception l_Error)
            {
                WriteError(p_Out, l_Error.Message);
                l_Ok = false;
            }
            // The return status is only 0 or 1, never a value set by a procedure.
            p_Out.Write((byte)0x79);
            p_Out.Write(l_Ok ? 0 : 1);
            WriteDone(p_Out, TOKEN_DONEPROC, l_Ok ? (ushort)0 : DONE_ERROR, 0, 0);
        }

        /// <summary>
        /// Runs each statement of a batch in turn; the first SQLite error goes back as a TDS error
        /// and ends the batch.
        /// </summary>
        private bool Execute(string p_Sql, Dictionary<string, object> p_Parameters, byte p_DoneToken, BinaryWriter p_Out)
        {
            // SqlClient puts its SET FMTONLY / NO_BROWSETABLE statements around a command without a
            // semicolon between them.
            string l_Sql = Regex.Replace(p_Sql, @"\bSET\s+(FMTONLY|NO_BROWSETABLE)\b", ";$0", RegexOptions.IgnoreCase);
            foreach (string l_Statement in SplitStatements(l_Sql))
            {
                try
                {
                    RunStatement(l_Statement, p_Parameters, p_DoneToken, p_Out);
                }
                catch (Exception l_Error)
                {
                    WriteError(p_Out, l_Error.Message);
                    return false;
                }
            }
            return true;
        }

        private void RunStatement(string p_Sql, Dictionary<string, object> p_Parameters, byte p_DoneToken, BinaryWriter p_Out)
        {
            Match l_Set = Regex.Match(p_Sql, @"^SET\s+(\w+)\s+(\w+)", RegexOptions.IgnoreCase);
            if (l_Set.Success)
            {
                if (l_Set.Groups[1].Value.Equals("FMTONLY", StringComparison.OrdinalIgnoreCase))
                {
                    i_FmtOnly = l_Set.Groups[2].Value.Equals("ON", StringComparison.OrdinalIgnoreCase);
                }
                WriteDone(p_Out, p_DoneToken, DONE_MORE, 0, 0);
                return;
            }
            // With FMTONLY on, only the layout is answered: the statement runs in a transaction that
            // is rolled back, and no rows are sent.
            using (SqliteTransaction l_Transaction = i_FmtOnly ? i_Db.BeginTransaction() : null)
            using (SqliteCommand l_Command = i_Db.CreateCommand())
            {
                l_Command.Transaction = l_Transaction;
                l_Command.CommandText = MapTSql(p_Sql);
                foreach (KeyValuePair<string, object> l_Parameter in p_Parameters)
                {
                    l_Command.Parameters.AddWithValue(l_Parameter.Key, l_Parameter.Value ?? DBNull.Value);
                }
                using (SqliteDataReader l_Reader = l_Command.ExecuteReader())
                {
                    if (l_Reader.FieldCount == 0)
                    {
                        // Statements that change no rows (CREATE, say) give -1: no count then.
                        int l_Affected = l_Reader.RecordsAffected;
                        // The count is SQLite's RecordsAffected, which SQLite works out by its own
                        // rules and which need not match SQL Server's for the same statement.
                        WriteDone(p_Out, p_DoneToken, l_Affected < 0 ? DONE_MORE : (ushort)(DONE_MORE | DONE_COUNT), 0, Math.Max(l_Affected, 0));
                        return;
                    }
                    char[] l_Kinds = new char[l_Reader.FieldCount];
                    for (int i = 0; i < l_Kinds.Length; i++)
                    {
                        l_Kinds[i] = Affinity(l_Reader.GetDataTypeName(i));
                    }
                    List<object[]> l_Rows = new List<object[]>();
                    while (l_Reader.Read())
                    {
                        object[] l_Row = new object[l_Kinds.Length];
                        l_Reader.GetValues(l_Row);
                        for (int i = 0; i < l_Kinds.Length; i++)
                        {
                            l_Kinds[i] = Merge(l_Kinds[i], l_Row[i]);
                        }
                        l_Rows.Add(l_Row);
                    }
                    WriteColumns(p_Out, l_Reader, l_Kinds);
                    if (i_FmtOnly)
                    {
                        WriteDone(p_Out, p_DoneToken, DONE_MORE, CMD_SELECT, 0);
                        return;
                    }
                    foreach (object[] l_Row in l_Rows)
                    {
                        WriteRow(p_Out, l_Row, l_Kinds);
                    }
                    WriteDone(p_Out, p_DoneToken, DONE_MORE | DONE_COUNT, CMD_SELECT, l_Rows.Count);
                }
            }
        }

        #endregion

        #region T-SQL

        /// <summary>
        /// Splits a batch at the semicolons that stand outside quotes, brackets and comments.
        /// </summary>
        public static List<string> SplitStatements(string p_Sql)
        {
            List<string> l_Statements = new List<string>();
            int l_Start = 0;
            char l_Close = '\0';
            for (int i = 0; i < p_Sql.Length; i++)
            {
                char c = p_Sql[i];
                bool l_Next = i + 1 < p_Sql.Length;
                if (l_Close == '*')
                {
                    if (c == '*' && l_Next && p_Sql[i + 1] == '/')
                    {
                        l_Close = '\0';
                        i++;
                    }
                }
                else if (l_Close != '\0')
                {
                    l_Close = c == l_Close ? '\0' : l_Close;
                }
                else if (c == '\'' || c == '"')
                {
                    l_Close = c;
                }
                else if (c == '[')
                {
                    l_Close = ']';
                }
                else if ((c == '-' || c == '/') && l_Next && p_Sql[i + 1] == (c == '-' ? '-' : '*'))
                {
                    l_Close = c == '-' ? '\n' : '*';
                    i++;
                }
                else if (c == ';')
                {
                    l_Statements.Add(p_Sql.Substring(l_Start, i - l_Start));
                    l_Start = i + 1;
                }
            }
            l_Statements.Add(p_Sql.Substring(l_Start));
            return l_Statements.ConvertAll(l_Statement => l_Statement.Trim()).FindAll(l_Statement => l_Statement != "");
        }

        public static string MapTSql(string p_Sql)
        {
            // last_insert_rowid also counts inserts into tables without an identity column, where
            // SQL Server's @@IDENTITY gives NULL.
            string l_Sql = Regex.Replace(p_Sql, @"@@Identity\b", "NULLIF(last_insert_rowid(), 0)", RegexOptions.IgnoreCase);
            l_Sql = Regex.Replace(l_Sql, @"\bInformation_Schema\.Tables\b",
                "(SELECT name AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%')",
                RegexOptions.IgnoreCase);
            // TOP is only rewritten right after the first SELECT of a statement. TOP in a
            // subquery, or with PERCENT or WITH TIES, reaches SQLite unchanged.
            return Regex.Replace(l_Sql, @"^(SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s+(.*)$", "$1$3 LIMIT $2",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        #endregion

        #region Values

        /// <summary>
        /// The column's kind from its declared type: 'i' integer, 'r' float, 't' text, or '\0'
        /// when the values must tell (no declared type, BLOB or NUMERIC affinity).
        /// </summary>
        private static char Affinity(string p_Declared)
        {
            string l_Type = p_Declared.ToUpperInvariant();
            if (l_Type.Contains("INT"))
            {
                return 'i';
            }
            if (l_Type.Contains("CHAR") || l_Type.Contains("CLOB") || l_Type.Contains("TEXT"))
            {
                return 't';
            }
            if (l_Type.Contains("REAL") || l_Type.Contains("FLOA") || l_Type.Contains("DOUB"))
            {
                return 'r';
            }
            return '\0';
        }

        /// <summary>
        /// Widens the column's kind to hold the value: integers and floats give float, any other
        /// mix gives text ('b' is a blob).
        /// </summary>
        private static char Merge(char p_Kind, object p_Value)
        {
            char l_Kind = p_Value is long ? 'i' : p_Value is double ? 'r' : p_Value is string ? 't' : p_Value is byte[] ? 'b' : p_Kind;
            if (p_Kind == '\0' || p_Kind == l_Kind)
            {
                return l_Kind;
            }
            return (p_Kind == 'i' || p_Kind == 'r') && (l_Kind == 'i' || l_Kind == 'r') ? 'r' : 't';
        }

        private static void WriteColumns(BinaryWriter p_Out, SqliteDataReader p_Reader, char[] p_Kinds)
        {
            p_Out.Write((byte)0x81);
            p_Out.Write((ushort)p_Kinds.Length);
            for (int i = 0; i < p_Kinds.Length; i++)
            {
                p_Out.Write(0);
                // Nullable, updatability unknown.
                p_Out.Write((ushort)0x0009);
                // Every column is described as nullable, and as bigint, float, nvarchar(max) or
                // varbinary(max) according to its kind. SQL Server would send the declared type,
                // length and nullability instead.
                switch (p_Kinds[i])
                {
                    case 'i': p_Out.Write(new byte[] { 0x26, 8 }); break;
                    case 'r': p_Out.Write(new byte[] { 0x6D, 8 }); break;
                    case 'b': p_Out.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                    default:
                        p_Out.Write(new byte[] { 0xE7, 0xFF, 0xFF });
                        p_Out.Write(COLLATION);
                        break;
                }
                WriteBVarChar(p_Out, p_Reader.GetName(i));
            }
        }

        private static void WriteRow(BinaryWriter p_Out, object[] p_Row, char[] p_Kinds)
        {
            p_Out.Write((byte)0xD1);
            for (int i = 0; i < p_Kinds.Length; i++)
            {
                object l_Value = p_Row[i];
                bool l_Null = l_Value == null || l_Value is DBNull;
                switch (p_Kinds[i])
                {
                    case 'i':
                    case 'r':
                        p_Out.Write((byte)(l_Null ? 0 : 8));
                        if (!l_Null)
                        {
                            if (p_Kinds[i] == 'i')
                            {
                                p_Out.Write(Convert.ToInt64(l_Value));
                            }
                            else
                            {
                                p_Out.Write(Convert.ToDouble(l_Value));
                            }
                        }
                        break;
                    default:
                        // PLP: total length, one chunk, then the zero-length terminator.
                        byte[] l_Data = l_Null ? null : l_Value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(l_Value, CultureInfo.InvariantCulture));
                        p_Out.Write(l_Null ? ulong.MaxValue : (ulong)l_Data.Length);
                        if (!l_Null && l_Data.Length > 0)
                        {
                            p_Out.Write(l_Data.Length);
                            p_Out.Write(l_Data);
                        }
                        if (!l_Null)
                        {
                            p_Out.Write(0);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reads one RPC parameter: its TYPE_INFO, then its value, as the type SQLite binds.
        /// </summary>
        private static object ReadValue(BinaryReader p_In)
        {
            byte l_Type = p_In.ReadByte();
            switch (l_Type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                    p_In.ReadByte();
                    byte[] l_Fixed = p_In.ReadBytes(p_In.ReadByte());
                    return l_Fixed.Length == 0 ? null : FixedValue(l_Type, l_Fixed);
                case 0x6A: case 0x6C:
                    p_In.ReadBytes(2);
                    byte l_Scale = p_In.ReadByte();
                    int l_Length = p_In.ReadByte();
                    if (l_Length == 0)
                    {
                        return null;
                    }
                    bool l_Positive = p_In.ReadByte() == 1;
                    byte[] l_Digits = new byte[16];
                    p_In.ReadBytes(l_Length - 1).CopyTo(l_Digits, 0);
                    return (double)new decimal(BitConverter.ToInt32(l_Digits, 0), BitConverter.ToInt32(l_Digits, 4), BitConverter.ToInt32(l_Digits, 8), !l_Positive, l_Scale);
                case 0x28:
                    byte[] l_Date = p_In.ReadBytes(p_In.ReadByte());
                    return l_Date.Length == 0 ? null : (object)DateOnly.FromDayNumber(l_Date[0] | (l_Date[1] << 8) | (l_Date[2] << 16));
                case 0x29: case 0x2A:
                    byte l_TimeScale = p_In.ReadByte();
                    byte[] l_Time = p_In.ReadBytes(p_In.ReadByte());
                    if (l_Time.Length == 0)
                    {
                        return null;
                    }
                    int l_TimeLength = l_Type == 0x29 ? l_Time.Length : l_Time.Length - 3;
                    long l_Units = 0;
                    for (int i = l_TimeLength - 1; i >= 0; i--)
                    {
                        l_Units = (l_Units << 8) | l_Time[i];
                    }
                    TimeSpan l_Of = TimeSpan.FromTicks(l_Units * (long)Math.Pow(10, 7 - l_TimeScale));
                    if (l_Type == 0x29)
                    {
                        return l_Of;
                    }
                    int l_Days = l_Time[l_TimeLength] | (l_Time[l_TimeLength + 1] << 8) | (l_Time[l_TimeLength + 2] << 16);
                    return DateTime.MinValue.AddDays(l_Days).Add(l_Of);
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    ushort l_Max = p_In.ReadUInt16();
                    bool l_Binary = l_Type == 0xA5 || l_Type == 0xAD;
                    if (!l_Binary)
                    {
                        p_In.ReadBytes(5);
                    }
                    return Text(l_Type, l_Max == 0xFFFF ? ReadPlp(p_In) : ReadCounted(p_In, p_In.ReadUInt16(), 0xFFFF));
                case 0x63: case 0x23: case 0x22:
                    p_In.ReadInt32();
                    if (l_Type != 0x22)
                    {
                        p_In.ReadBytes(5);
                    }
                    return Text(l_Type, ReadCounted(p_In, p_In.ReadInt32(), -1));
                default:
                    // SQL Server accepts more parameter types than the ones read above.
                    throw new NotSupportedException("The stand-in cannot read a parameter of TDS type 0x" + l_Type.ToString("X2") + ".");
            }
        }

        private static object FixedValue(byte p_Type, byte[] p_Value)
        {
            switch (p_Type)
            {
                case 0x26:
                    return p_Value.Length == 1 ? p_Value[0] : p_Value.Length == 2 ? BitConverter.ToInt16(p_Value, 0) : p_Value.Length == 4 ? BitConverter.ToInt32(p_Value, 0) : BitConverter.ToInt64(p_Value, 0);
                case 0x68:
                    return p_Value[0] != 0;
                case 0x6D:
                    return p_Value.Length == 4 ? BitConverter.ToSingle(p_Value, 0) : BitConverter.ToDouble(p_Value, 0);
                case 0x6E:
                    long l_Money = p_Value.Length == 4 ? BitConverter.ToInt32(p_Value, 0) : ((long)BitConverter.ToInt32(p_Value, 0) << 32) | BitConverter.ToUInt32(p_Value, 4);
                    return (double)(l_Money / 10000m);
                case 0x6F:
                    DateTime l_Base = new DateTime(1900, 1, 1);
                    if (p_Value.Length == 4)
                    {
                        return l_Base.AddDays(BitConverter.ToUInt16(p_Value, 0)).AddMinutes(BitConverter.ToUInt16(p_Value, 2));
                    }
                    return l_Base.AddDays(BitConverter.ToInt32(p_Value, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(p_Value, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                default:
                    return new Guid(p_Value).ToString();
            }
        }

        private static object Text(byte p_Type, byte[] p_Data)
        {
            if (p_Data == null)
            {
                return null;
            }
            switch (p_Type)
            {
                case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(p_Data);
                case 0xA5: case 0xAD: case 0x22: return p_Data;
                default: return Encoding.Latin1.GetString(p_Data);
            }
        }

        private static byte[] ReadCounted(BinaryReader p_In, int p_Length, int p_Null)
        {
            return p_Length == p_Null ? null : p_In.ReadBytes(p_Length);
        }

        private static byte[] ReadPlp(BinaryReader p_In)
        {
            if (p_In.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream l_Data = new MemoryStream();
            int l_Chunk;
            while ((l_Chunk = p_In.ReadInt32()) != 0)
            {
                l_Data.Write(p_In.ReadBytes(l_Chunk), 0, l_Chunk);
            }
            return l_Data.ToArray();
        }

        #endregion

        #region Tokens

        private static void WriteBVarChar(BinaryWriter p_Out, string p_Text)
        {
            p_Out.Write((byte)p_Text.Length);
            p_Out.Write(Encoding.Unicode.GetBytes(p_Text));
        }

        private static void WriteEnvChange(BinaryWriter p_Out, byte p_Type, string p_New, string p_Old)
        {
            p_Out.Write((byte)0xE3);
            p_Out.Write((ushort)(3 + 2 * (p_New.Length + p_Old.Length)));
            p_Out.Write(p_Type);
            WriteBVarChar(p_Out, p_New);
            WriteBVarChar(p_Out, p_Old);
        }

        private static void WriteDone(BinaryWriter p_Out, byte p_Token, ushort p_Status, ushort p_Command, long p_Count)
        {
            p_Out.Write(p_Token);
            p_Out.Write(p_Status);
            p_Out.Write(p_Command);
            p_Out.Write(p_Count);
        }

        /// <summary>
        /// An ERROR token of severity 16, which the client raises as a SqlException.
        /// </summary>
        private static void WriteError(BinaryWriter p_Out, string p_Message)
        {
            string l_Server = "stand-in";
            p_Out.Write((byte)0xAA);
            p_Out.Write((ushort)(4 + 1 + 1 + 2 + 2 * p_Message.Length + 1 + 2 * l_Server.Length + 1 + 4));
            p_Out.Write(50000);
            p_Out.Write((byte)1);
            p_Out.Write((byte)16);
            p_Out.Write((ushort)p_Message.Length);
            p_Out.Write(Encoding.Unicode.GetBytes(p_Message));
            WriteBVarChar(p_Out, l_Server);
            p_Out.Write((byte)0);
            p_Out.Write(1);
        }

        #endregion
    }
}
