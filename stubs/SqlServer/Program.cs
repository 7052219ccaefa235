// Stand-in for Microsoft SQL Server, which these machines lack. It is not SQL Server: it answers
// only the TDS that System.Data.SqlClient under Mono sends for this project (PRELOGIN, LOGIN7,
// SQL batches, RPC sp_executesql) and runs each batch on SQLite, rewriting only the T-SQL that
// the project sends and SQLite lacks.
// Usage: SqlServer <address> <port> <database file> [T-SQL file to run when the database is new]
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

class Program
{
    static SqliteConnection db;
    static readonly object gate = new object();
    static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime day0 = new DateTime(1900, 1, 1);

    static void Main(string[] args)
    {
        bool fresh = !File.Exists(args[2]);
        db = new SqliteConnection("Data Source=" + args[2]);
        db.Open();
        if (fresh && args.Length > 3)
        {
            SqliteCommand cmd = db.CreateCommand();
            cmd.CommandText = Rewrite(File.ReadAllText(args[3]));
            cmd.ExecuteNonQuery();
        }
        TcpListener listener = new TcpListener(IPAddress.Parse(args[0]), int.Parse(args[1]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in on " + args[0] + ":" + args[1]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream s = client.GetStream())
        {
            try
            {
                byte type;
                byte[] data;
                while ((data = ReadMessage(s, out type)) != null)
                {
                    if (type == 0x12) Send(s, PreLogin());
                    else if (type == 0x10) Send(s, Login(BitConverter.ToInt32(data, 8)));
                    else if (type == 0x01)
                    {
                        int headers = BitConverter.ToInt32(data, 0);
                        Send(s, Batch(Encoding.Unicode.GetString(data, headers, data.Length - headers), new Dictionary<string, object>()));
                    }
                    else if (type == 0x03) Send(s, Rpc(data));
                    else if (type == 0x06) Send(s, Done(0x20, 0, 0));
                }
            }
            catch (IOException) { }
        }
    }

    static byte[] ReadMessage(Stream s, out byte type)
    {
        MemoryStream ms = new MemoryStream();
        byte status;
        type = 0;
        do
        {
            byte[] h = ReadExact(s, 8);
            if (h == null) return null;
            type = h[0];
            status = h[1];
            ms.Write(ReadExact(s, ((h[2] << 8) | h[3]) - 8));
        } while ((status & 1) == 0);
        return ms.ToArray();
    }

    static byte[] ReadExact(Stream s, int n)
    {
        byte[] b = new byte[n];
        int got = 0;
        while (got < n)
        {
            int r = s.Read(b, got, n - got);
            if (r == 0) return null;
            got += r;
        }
        return b;
    }

    static void Send(Stream s, byte[] data)
    {
        int pos = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(4088, data.Length - pos);
            byte last = (byte)(pos + n >= data.Length ? 1 : 0);
            s.Write(new byte[] { 0x04, last, (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 });
            s.Write(data, pos, n);
            pos += n;
        } while (pos < data.Length);
    }

    // VERSION, ENCRYPTION (not supported), INSTOPT, MARS
    static byte[] PreLogin()
    {
        return new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
            15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 };
    }

    /// <summary>
    /// Any login is accepted and no credentials are read, unlike SQL Server, which authenticates.
    /// The database named in the login is also ignored, and the reply always names myAccount.
    /// </summary>
    static byte[] Login(int packetSize)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        EnvChange(w, 1, "myAccount", "master");
        w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(collation); w.Write((byte)0);
        EnvChange(w, 4, packetSize.ToString(), "4096");
        byte[] name = Encoding.Unicode.GetBytes("SqlServer stand-in");
        w.Write((byte)0xAD); w.Write((ushort)(10 + name.Length));
        w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 });
        w.Write((byte)(name.Length / 2)); w.Write(name); w.Write(new byte[] { 15, 0, 0, 0 });
        w.Write(Done(0, 0, 0));
        return ms.ToArray();
    }

    static void EnvChange(BinaryWriter w, byte type, string now, string old)
    {
        w.Write((byte)0xE3); w.Write((ushort)(3 + 2 * (now.Length + old.Length))); w.Write(type);
        w.Write((byte)now.Length); w.Write(Encoding.Unicode.GetBytes(now));
        w.Write((byte)old.Length); w.Write(Encoding.Unicode.GetBytes(old));
    }

    static byte[] Done(ushort status, ushort command, long rows)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write((byte)0xFD); w.Write(status); w.Write(command); w.Write(rows);
        return ms.ToArray();
    }

    // sp_executesql: the statement, its declaration, then the named parameters
    static byte[] Rpc(byte[] data)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(data));
        r.ReadBytes(r.ReadInt32() - 4);
        if (r.ReadUInt16() == 0xFFFF) r.ReadUInt16();
        r.ReadUInt16();
        string sql = null;
        Dictionary<string, object> parms = new Dictionary<string, object>();
        for (int i = 0; r.BaseStream.Position < data.Length; i++)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(2 * r.ReadByte()));
            r.ReadByte();
            object value = ReadValue(r);
            if (i == 0) sql = (string)value;
            else if (i > 1) parms[name] = value;
        }
        return Batch(sql, parms);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0xE7)
        {
            ushort max = r.ReadUInt16();
            r.ReadBytes(5);
            if (max == 0xFFFF)
            {
                if (r.ReadUInt64() == ulong.MaxValue) return null;
                MemoryStream ms = new MemoryStream();
                for (int n = r.ReadInt32(); n > 0; n = r.ReadInt32()) ms.Write(r.ReadBytes(n));
                return Encoding.Unicode.GetString(ms.ToArray());
            }
            ushort len = r.ReadUInt16();
            return len == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(len));
        }
        r.ReadByte();
        byte scale = 0;
        if (type == 0x6C || type == 0x6A) { r.ReadByte(); scale = r.ReadByte(); }
        byte[] b = r.ReadBytes(r.ReadByte());
        if (b.Length == 0) return null;
        switch (type)
        {
            case 0x26:
                return b.Length == 8 ? BitConverter.ToInt64(b, 0) : b.Length == 4 ? BitConverter.ToInt32(b, 0) : b.Length == 2 ? BitConverter.ToInt16(b, 0) : (long)b[0];
            case 0x68:
                return (long)b[0];
            case 0x6D:
                return b.Length == 8 ? BitConverter.ToDouble(b, 0) : BitConverter.ToSingle(b, 0);
            case 0x6F:
                return day0.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(BitConverter.ToUInt32(b, 4) / 0.3);
            default:
                byte[] m = new byte[12];
                Array.Copy(b, 1, m, 0, Math.Min(12, b.Length - 1));
                return new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), b[0] == 0, scale);
        }
    }

    static byte[] Batch(string sql, Dictionary<string, object> parms)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        string first = Regex.Match(sql, @"^\W*(\w+)").Groups[1].Value.ToLower();
        ushort command = (ushort)(first == "insert" ? 0xC3 : first == "delete" ? 0xC4 : first == "update" ? 0xC5 : first == "select" ? 0xC1 : 0);
        // All clients share one SQLite connection, and batches run one at a time under this lock,
        // unlike SQL Server, which gives each login its own session and runs sessions side by
        // side.
        lock (gate)
        {
            try
            {
                SqliteCommand cmd = db.CreateCommand();
                cmd.CommandText = Rewrite(sql);
                foreach (KeyValuePair<string, object> p in parms)
                {
                    // DateTime parameters are stored in SQLite as text in this fixed format,
                    // unlike SQL Server, which keeps a datetime type.
                    cmd.Parameters.AddWithValue(p.Key, p.Value is DateTime ? ((DateTime)p.Value).ToString("yyyy-MM-dd HH:mm:ss.fff") : p.Value ?? DBNull.Value);
                }
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount > 0) ResultSet(w, reader);
                    } while (reader.NextResult());
                    w.Write(Done(0x10, command, Math.Max(0, reader.RecordsAffected)));
                }
            }
            catch (SqliteException ex)
            {
                // Every SQLite failure becomes one error with a fixed number and severity and
                // SQLite's own message text, unlike SQL Server, whose errors differ in number and
                // wording.
                byte[] msg = Encoding.Unicode.GetBytes(ex.Message);
                w.Write((byte)0xAA); w.Write((ushort)(14 + msg.Length));
                w.Write(50000); w.Write((byte)1); w.Write((byte)16);
                w.Write((ushort)(msg.Length / 2)); w.Write(msg);
                w.Write((byte)0); w.Write((byte)0); w.Write(1);
                w.Write(Done(0x02, command, 0));
            }
        }
        return ms.ToArray();
    }

    // types: 'l' bigint, 'm' decimal, 'd' datetime, 's' nvarchar; an expression column takes the type of its first value
    static void ResultSet(BinaryWriter w, SqliteDataReader reader)
    {
        int n = reader.FieldCount;
        char[] types = new char[n];
        List<object[]> rows = new List<object[]>();
        while (reader.Read())
        {
            object[] row = new object[n];
            reader.GetValues(row);
            rows.Add(row);
            for (int i = 0; i < n; i++)
            {
                if (types[i] != 0 && types[i] != 's') continue;
                string decl = reader.GetDataTypeName(i).ToLower();
                // Types come from SQLite's declared type names, so int, smallint and tinyint
                // columns all arrive as bigint, and a result with no rows sends every column as
                // nvarchar. SQL Server reports each column's declared type.
                types[i] = decl.Contains("int") ? 'l' : decl.Contains("dec") || decl.Contains("num") || decl.Contains("real") ? 'm' : decl.Contains("date") ? 'd' : 's';
            }
        }
        byte[] scales = new byte[n];
        foreach (object[] row in rows)
        {
            for (int i = 0; i < n; i++)
            {
                // The decimal scale sent is the largest scale found among the column's values,
                // unlike SQL Server, which takes it from the column's declaration.
                if (types[i] == 'm' && !(row[i] is DBNull)) scales[i] = Math.Max(scales[i], (byte)((decimal.GetBits(Convert.ToDecimal(row[i]))[3] >> 16) & 0xFF));
            }
        }
        w.Write((byte)0x81); w.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            w.Write(0); w.Write((ushort)1);
            if (types[i] == 'l') { w.Write((byte)0x26); w.Write((byte)8); }
            else if (types[i] == 'm') { w.Write((byte)0x6C); w.Write((byte)17); w.Write((byte)38); w.Write(scales[i]); }
            else if (types[i] == 'd') { w.Write((byte)0x6F); w.Write((byte)8); }
            else { w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(collation); }
            string name = reader.GetName(i);
            w.Write((byte)name.Length); w.Write(Encoding.Unicode.GetBytes(name));
        }
        foreach (object[] row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < n; i++)
            {
                object v = row[i];
                if (v is DBNull) { if (types[i] == 's') w.Write((ushort)0xFFFF); else w.Write((byte)0); }
                else if (types[i] == 'l') { w.Write((byte)8); w.Write(Convert.ToInt64(v)); }
                else if (types[i] == 'm')
                {
                    decimal d = Convert.ToDecimal(v);
                    int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, scales[i])));
                    w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1)); w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
                }
                else if (types[i] == 'd')
                {
                    DateTime t = DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture);
                    w.Write((byte)8); w.Write((t.Date - day0).Days); w.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
                }
                else
                {
                    byte[] b = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    w.Write((ushort)b.Length); w.Write(b);
                }
            }
        }
        w.Write(Done(0x11, 0xC1, rows.Count));
    }

    // outside string literals: identity(1,1) keys, @@IDENTITY and SCOPE_IDENTITY(), N'' literals, + joining strings
    static string Rewrite(string sql)
    {
        string[] parts = Regex.Split(sql, "('(?:[^']|'')*')");
        for (int i = 0; i < parts.Length; i += 2)
        {
            string p = Regex.Replace(parts[i], @"\b(big)?int\s+identity\s*\(\s*1\s*,\s*1\s*\)", "integer", RegexOptions.IgnoreCase);
            p = Regex.Replace(p, @"@@IDENTITY|SCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            if (i + 1 < parts.Length) p = Regex.Replace(Regex.Replace(p, @"(?<!\w)N$", ""), @"\+\s*$", "||");
            if (i > 0) p = Regex.Replace(p, @"^\s*\+", "||");
            parts[i] = p;
        }
        return string.Concat(parts);
    }
}
