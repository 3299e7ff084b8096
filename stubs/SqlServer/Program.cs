// Stand-in for SQL Server, for running the site and its tests on a machine without one.
// It speaks the part of the TDS protocol (7.4) that System.Data.SqlClient uses: pre-login
// without encryption, login, SQL batches, RPC calls (sp_executesql and stored procedures by
// name) and transactions. Every statement is rewritten from T-SQL (TSql.cs) and run by SQLite;
// a failing statement is answered with a TDS error. On a new database file it first runs the
// T-SQL schema file, keeping its CREATE PROCEDURE bodies to run when they are called.
//
// Usage: SqlServer <port> <database file> <schema.sql>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

/// <summary>
/// Serves SQL Server clients from one SQLite file. Unlike SQL Server, an RPC call finds a stored
/// procedure only among the bodies read from the schema file at start-up, and those bodies are
/// reread even when the database file already exists.
/// </summary>
static class Program
{
    static string connectionString;
    static readonly Dictionary<string, string> procedures = new(StringComparer.OrdinalIgnoreCase);

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        bool create = !File.Exists(args[1]);
        connectionString = new SqliteConnectionStringBuilder { DataSource = args[1], DefaultTimeout = 30 }.ToString();
        using (var conn = Open())
        {
            new SqliteCommand("PRAGMA journal_mode=WAL", conn).ExecuteNonQuery();
            foreach (string batch in Regex.Split(File.ReadAllText(args[2]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                var proc = Regex.Match(batch, @"^(?:\s|--[^\n]*)*CREATE\s+PROC(EDURE)?\s+(\w+)(.*?)\bAS\b(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (proc.Success)
                    procedures[proc.Groups[2].Value] = proc.Groups[4].Value;
                else if (create && batch.Trim().Length > 0)
                    new SqliteCommand(TSql.Translate(batch), conn).ExecuteNonQuery();
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
        }
    }

    public static SqliteConnection Open()
    {
        var conn = new SqliteConnection(connectionString);
        conn.Open();
        TSql.AddFunctions(conn);
        return conn;
    }

    public static string Procedure(string name) => procedures.TryGetValue(name, out var body) ? body : null;
}

/// <summary>One client connection.</summary>
class Session
{
    const byte NVarChar = 0xE7, IntN = 0x26, FltN = 0x6D, DateTimeN = 0x6F;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    readonly NetworkStream stream;
    readonly SqliteConnection db = Program.Open();
    readonly MemoryStream reply = new();
    bool inTransaction;

    public Session(TcpClient client) { stream = client.GetStream(); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, payload) = ReadMessage();
                if ((status & 0x08) != 0 && inTransaction) EndTransaction("ROLLBACK");
                reply.SetLength(0);
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(); break;
                    case 0x01: Batch(payload); break;
                    case 0x03: Rpc(payload); break;
                    case 0x0E: Transaction(payload); break;
                    case 0x06: Done(0xFD, 0x20, 0); break;
                }
                Send();
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        finally { db.Dispose(); }
    }

    (byte, byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        byte type, status;
        do
        {
            var header = ReadExactly(8);
            type = header[0];
            status = header[1];
            body.Write(ReadExactly(((header[2] << 8) | header[3]) - 8));
        } while ((status & 0x01) == 0);
        return (type, status, body.ToArray());
    }

    byte[] ReadExactly(int count)
    {
        var buffer = new byte[count];
        stream.ReadExactly(buffer, 0, count);
        return buffer;
    }

    void Send()
    {
        byte[] data = reply.ToArray();
        int offset = 0, packet = 1;
        do
        {
            int size = Math.Min(4096 - 8, data.Length - offset);
            bool last = offset + size >= data.Length;
            var header = new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, (byte)packet++, 0 };
            stream.Write(header);
            stream.Write(data, offset, size);
            offset += size;
        } while (offset < data.Length);
    }

    // ---- writing tokens ----
    void B(params byte[] bytes) => reply.Write(bytes);
    void U16(int v) => B((byte)v, (byte)(v >> 8));
    void U32(long v) => B(BitConverter.GetBytes((int)v));
    void U64(long v) => B(BitConverter.GetBytes(v));
    void BVarChar(string s) { B((byte)s.Length); B(Encoding.Unicode.GetBytes(s)); }

    void Token(byte token, Action body)
    {
        var saved = reply.ToArray();
        reply.SetLength(0);
        body();
        var content = reply.ToArray();
        reply.SetLength(0);
        reply.Write(saved);
        B(token);
        U16(content.Length);
        B(content);
    }

    /// <summary>DONE, DONEPROC or DONEINPROC; rows count as affected unless the command is a SELECT (0xC1).</summary>
    void Done(byte token, int status, long rows, int command = 0xC3)
    {
        B(token);
        U16(status);
        U16(command);
        U64(rows);
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS; then their data.
        B(0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 0, 0x04, 0, 34, 0, 1, 0xFF);
        B(0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00);
    }

    /// <summary>
    /// Accepts every login without reading its user, password or database. The reply always names
    /// master as the database and 4096 as the packet size, whereas SQL Server checks the
    /// credentials, switches to the requested database and can grant the packet size the client
    /// asks for.
    /// </summary>
    void Login()
    {
        Token(0xAD, () => { B(1, 0x74, 0x00, 0x00, 0x04); BVarChar("SQL Server stand-in"); B(15, 0, 7, 0xD0); });
        Token(0xE3, () => { B(1); BVarChar("master"); BVarChar("master"); });
        Token(0xE3, () => { B(7, 5); B(Collation); B(0); });
        Token(0xE3, () => { B(4); BVarChar("4096"); BVarChar("4096"); });
        Done(0xFD, 0, 0);
    }

    void Transaction(byte[] p)
    {
        int request = BitConverter.ToUInt16(p, BitConverter.ToInt32(p, 0));
        // Every transaction gets the same descriptor, 1, while SQL Server hands out a distinct one
        // per transaction.
        var descriptor = BitConverter.GetBytes(1L);
        if (request == 5)
        {
            new SqliteCommand("BEGIN", db).ExecuteNonQuery();
            inTransaction = true;
            Token(0xE3, () => { B(8, 8); B(descriptor); B(0); });
        }
        else
        {
            bool commit = request == 7;
            EndTransaction(commit ? "COMMIT" : "ROLLBACK");
            Token(0xE3, () => { B((byte)(commit ? 9 : 10), 0, 8); B(descriptor); });
        }
        Done(0xFD, 0, 0);
    }

    void EndTransaction(string sql)
    {
        inTransaction = false;
        try { new SqliteCommand(sql, db).ExecuteNonQuery(); }
        catch (SqliteException) { }
    }

    void Batch(byte[] p)
    {
        int start = BitConverter.ToInt32(p, 0);
        Execute(Encoding.Unicode.GetString(p, start, p.Length - start), new List<SqliteParameter>(), false);
    }

    void Rpc(byte[] p)
    {
        int pos = BitConverter.ToInt32(p, 0);
        int nameLength = BitConverter.ToUInt16(p, pos);
        pos += 2;
        string name;
        if (nameLength == 0xFFFF)
        {
            name = BitConverter.ToUInt16(p, pos) == 10 ? "sp_executesql" : "proc" + BitConverter.ToUInt16(p, pos);
            pos += 2;
        }
        else
        {
            name = Encoding.Unicode.GetString(p, pos, nameLength * 2);
            pos += nameLength * 2;
        }
        pos += 2;
        var values = new List<(string, object)>();
        while (pos < p.Length)
        {
            int n = p[pos++];
            string paramName = Encoding.Unicode.GetString(p, pos, n * 2);
            pos += n * 2 + 1;
            values.Add((paramName, ReadValue(p, ref pos)));
        }
        string sql;
        if (name == "sp_executesql")
        {
            sql = (string)values[0].Item2;
            values.RemoveRange(0, Math.Min(2, values.Count));
        }
        else
        {
            sql = Program.Procedure(name.Trim('[', ']').Replace("dbo.", ""));
            if (sql == null)
            {
                Error("Could not find stored procedure '" + name + "'.");
                Done(0xFE, 0x02, 0);
                return;
            }
        }
        Execute(sql, values.Select(v => new SqliteParameter(v.Item1, v.Item2 ?? DBNull.Value)).ToList(), true);
    }

    static object ReadValue(byte[] p, ref int pos)
    {
        byte type = p[pos++];
        switch (type)
        {
            case 0x26: case 0x6D: case 0x68: case 0x6F:
                {
                    pos++;
                    int len = p[pos++];
                    var v = p.AsSpan(pos, len);
                    pos += len;
                    if (len == 0) return null;
                    if (type == 0x6D) return len == 8 ? BitConverter.ToDouble(v) : BitConverter.ToSingle(v);
                    if (type == 0x6F)
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v)).AddMilliseconds(BitConverter.ToUInt32(v.Slice(4)) * 10 / 3.0).ToString("yyyy-MM-dd HH:mm:ss");
                    return len == 1 ? v[0] : len == 2 ? BitConverter.ToInt16(v) : len == 4 ? BitConverter.ToInt32(v) : BitConverter.ToInt64(v);
                }
            case 0xE7: case 0xA7: case 0xEF: case 0xAF:
                {
                    int max = BitConverter.ToUInt16(p, pos);
                    pos += 7;
                    var enc = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.UTF8;
                    if (max != 0xFFFF)
                    {
                        int len = BitConverter.ToUInt16(p, pos);
                        pos += 2;
                        if (len == 0xFFFF) return null;
                        pos += len;
                        return enc.GetString(p, pos - len, len);
                    }
                    long total = BitConverter.ToInt64(p, pos);
                    pos += 8;
                    if (total == -1) return null;
                    var data = new MemoryStream();
                    for (int chunk; (chunk = BitConverter.ToInt32(p, pos)) != 0; pos += chunk)
                    {
                        pos += 4;
                        data.Write(p, pos, chunk);
                    }
                    pos += 4;
                    return enc.GetString(data.ToArray());
                }
            default:
                // Parameters of other types, such as decimal, money or binary, throw here, whereas
                // SQL Server accepts them.
                throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }
    }

    void Error(string message)
    {
        Token(0xAA, () => { U32(50000); B(1, 16); U16(message.Length); B(Encoding.Unicode.GetBytes(message)); BVarChar("stand-in"); BVarChar(""); U32(1); });
    }

    void Execute(string tsql, List<SqliteParameter> parameters, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        long rows = 0;
        try
        {
            using var cmd = new SqliteCommand(TSql.Translate(tsql), db);
            foreach (var parameter in parameters)
                if (Regex.IsMatch(cmd.CommandText, Regex.Escape(parameter.ParameterName) + @"\b", RegexOptions.IgnoreCase))
                    cmd.Parameters.Add(parameter);
            using var reader = cmd.ExecuteReader();
            do
            {
                if (reader.FieldCount == 0) continue;
                var table = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    table.Add(row);
                }
                WriteResult(reader, table);
                Done(done, 0x11, table.Count, 0xC1);
            } while (reader.NextResult());
            rows = reader.RecordsAffected < 0 ? 0 : reader.RecordsAffected;
        }
        catch (Exception ex) when (ex is SqliteException || ex is InvalidOperationException || ex is FormatException)
        {
            Error(ex.Message);
            if (rpc) { B(0x79); U32(0); }
            Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0);
            return;
        }
        if (rpc)
        {
            Done(0xFF, 0x11, rows);
            // The return status is always 0 and no output parameter values are sent back, while
            // SQL Server returns the procedure's own return value and output parameters.
            B(0x79);
            U32(0);
            Done(0xFE, 0x00, 0);
        }
        else Done(0xFD, 0x10, rows);
    }

    /// <summary>COLMETADATA and ROW tokens, typed from the declared column types and the values.</summary>
    void WriteResult(SqliteDataReader reader, List<object[]> table)
    {
        // Column types come from SQLite's declared types and the values themselves rather than
        // from T-SQL declarations. Unlike SQL Server, a decimal or money column arrives as float,
        // a bit column as int, and every text column as nvarchar.
        int count = reader.FieldCount;
        var types = new byte[count];
        var sizes = new int[count];
        for (int i = 0; i < count; i++)
        {
            string declared = reader.GetDataTypeName(i).ToUpperInvariant();
            var values = table.Select(r => r[i]).Where(v => v != null).ToList();
            bool ints = values.All(v => v is long), numbers = values.All(v => v is long || v is double);
            if ((declared.Contains("INT") || declared.Contains("BIT")) && ints || declared == "" && values.Count > 0 && ints)
            {
                types[i] = IntN;
                sizes[i] = declared.Contains("BIGINT") || values.Any(v => (long)v > int.MaxValue || (long)v < int.MinValue) ? 8 : 4;
            }
            else if ((Regex.IsMatch(declared, "REAL|FLOA|DOUB|DEC|NUM|MONEY") || declared == "" && values.Count > 0) && numbers)
                (types[i], sizes[i]) = (FltN, 8);
            else if (declared.Contains("DATE") && values.All(v => TSql.TryDate(v, out _)))
                (types[i], sizes[i]) = (DateTimeN, 8);
            else
                (types[i], sizes[i]) = (NVarChar, values.Any(v => Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000) ? 0xFFFF : 8000);
        }
        B(0x81);
        U16(count);
        for (int i = 0; i < count; i++)
        {
            U32(0);
            U16(0x0001);
            B(types[i]);
            if (types[i] == NVarChar) { U16(sizes[i]); B(Collation); }
            else B((byte)sizes[i]);
            BVarChar(reader.GetName(i));
        }
        foreach (var row in table)
        {
            B(0xD1);
            for (int i = 0; i < count; i++) WriteValue(types[i], sizes[i], row[i]);
        }
    }

    void WriteValue(byte type, int size, object v)
    {
        if (type == IntN)
        {
            if (v == null) { B(0); return; }
            B((byte)size);
            if (size == 8) U64((long)v); else U32((long)v);
        }
        else if (type == FltN)
        {
            if (v == null) { B(0); return; }
            B(8);
            B(BitConverter.GetBytes(Convert.ToDouble(v)));
        }
        else if (type == DateTimeN)
        {
            if (v == null) { B(0); return; }
            TSql.TryDate(v, out var d);
            B(8);
            U32((d.Date - new DateTime(1900, 1, 1)).Days);
            U32((long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
        }
        else
        {
            byte[] text = v == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
            if (size != 0xFFFF)
            {
                if (text == null) { U16(0xFFFF); return; }
                U16(text.Length);
                B(text);
            }
            else if (text == null) U64(-1);
            else
            {
                U64(text.Length);
                if (text.Length > 0) { U32(text.Length); B(text); }
                U32(0);
            }
        }
    }
}
