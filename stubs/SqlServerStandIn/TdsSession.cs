// Part of the SQL Server stand-in: one TDS client connection, served by one SQLite connection.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public sealed class TdsSession
{
    // Collation sent to the client: Chinese_PRC_CI_AS (LCID 0x0804), so varchar and text travel in code page 936.
    private static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
    private const int PacketSize = 4096;

    private readonly TcpClient client;
    private readonly NetworkStream stream;
    private readonly SqliteConnection db;
    private SqliteTransaction transaction;
    private long transactionId;
    private byte packetId;

    public TdsSession(TcpClient client, string connectionString)
    {
        this.client = client;
        stream = client.GetStream();
        db = new SqliteConnection(connectionString);
        db.Open();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, payload) = ReadMessage();
                if (payload == null) break;
                // Unlike SQL Server, a reset-connection flag only rolls back an open transaction,
                // and nothing else of the session is reset.
                if ((status & 0x18) != 0) ResetConnection();
                switch (type)
                {
                    case 0x12: SendPreLogin(); break;
                    case 0x10: SendLoginAck(); break;
                    case 0x01: Batch(payload); break;
                    case 0x03: Rpc(payload); break;
                    case 0x0E: TransactionRequest(payload); break;
                    case 0x06: { var w = new TdsWriter(); w.Done(0xFD, 0x0020, 0, 0); Send(w); break; }
                    // Any other packet type, and any exception that escapes a handler, ends the
                    // session without an error reply.
                    default: throw new InvalidDataException("unsupported TDS packet type " + type);
                }
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine("stand-in session ended: " + e); }
        finally
        {
            transaction?.Dispose();
            db.Dispose();
            client.Dispose();
        }
    }

    private (byte, byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        byte type = 0, firstStatus = 0;
        bool first = true;
        while (true)
        {
            byte[] header = ReadExact(8);
            if (header == null) return (0, 0, null);
            if (first) { type = header[0]; firstStatus = header[1]; first = false; }
            int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            byte[] data = ReadExact(length - 8);
            if (data == null) return (0, 0, null);
            body.Write(data);
            if ((header[1] & 0x01) != 0) return (type, firstStatus, body.ToArray());
        }
    }

    private byte[] ReadExact(int count)
    {
        byte[] buffer = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = stream.Read(buffer, read, count - read);
            if (n == 0) return null;
            read += n;
        }
        return buffer;
    }

    private void Send(TdsWriter writer, byte type = 0x04)
    {
        byte[] data = writer.ToArray();
        int offset = 0;
        do
        {
            int chunk = Math.Min(PacketSize - 8, data.Length - offset);
            bool last = offset + chunk >= data.Length;
            byte[] packet = new byte[chunk + 8];
            packet[0] = type;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = ++packetId;
            Array.Copy(data, offset, packet, 8, chunk);
            stream.Write(packet);
            offset += chunk;
        } while (offset < data.Length);
    }

    private void SendPreLogin()
    {
        // options: VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS
        byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        var w = new TdsWriter();
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            w.Byte((byte)i);
            w.UShortBE((ushort)offset);
            w.UShortBE((ushort)values[i].Length);
            offset += values[i].Length;
        }
        w.Byte(0xFF);
        foreach (byte[] v in values) w.Bytes(v);
        Send(w);
    }

    private void SendLoginAck()
    {
        var w = new TdsWriter();
        // Login succeeds whatever user, password or database the LOGIN7 payload names, because
        // that payload is not read. The database is always reported as N25175.
        w.EnvChange(1, TdsWriter.BVarChar("N25175"), TdsWriter.BVarChar("master"));
        w.EnvChange(7, TdsWriter.BVarByte(Collation), new byte[] { 0 });
        w.EnvChange(4, TdsWriter.BVarChar(PacketSize.ToString()), TdsWriter.BVarChar(PacketSize.ToString()));
        var ack = new TdsWriter();
        ack.Byte(1);
        ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.Bytes(TdsWriter.BVarChar("SqlServerStandIn"));
        ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        byte[] a = ack.ToArray();
        w.Byte(0xAD);
        w.UShort((ushort)a.Length);
        w.Bytes(a);
        w.Done(0xFD, 0, 0, 0);
        Send(w);
    }

    private void ResetConnection()
    {
        if (transaction != null) { transaction.Rollback(); transaction.Dispose(); transaction = null; }
    }

    private static int SkipAllHeaders(byte[] payload)
    {
        // The ALL_HEADERS length is used only to skip them. A transaction descriptor inside them
        // is ignored, and commands run in this session's own transaction.
        return (int)BinaryPrimitives.ReadUInt32LittleEndian(payload);
    }

    private void Batch(byte[] payload)
    {
        int start = SkipAllHeaders(payload);
        string sql = Encoding.Unicode.GetString(payload, start, payload.Length - start);
        var w = new TdsWriter();
        Execute(w, sql, new Dictionary<string, object>(), new Dictionary<string, bool>(), 0xFD);
        Send(w);
    }

    private void Rpc(byte[] payload)
    {
        var r = new TdsReader(payload, SkipAllHeaders(payload));
        ushort nameLength = r.UShort();
        string proc = nameLength == 0xFFFF ? "#" + r.UShort() : r.UnicodeString(nameLength);
        r.UShort(); // option flags
        var values = new List<(string Name, object Value, bool IsString)>();
        while (!r.End)
        {
            string name = r.UnicodeString(r.Byte());
            r.Byte(); // status flags
            values.Add(r.TypedValue(name));
        }
        var w = new TdsWriter();
        // Other procedure names throw, which ends the session instead of returning an error.
        if (proc != "#10" && !proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("only sp_executesql is supported, not " + proc);
        var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var stringParameters = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        // Values from index 2 on are the statement's parameters. Index 1, the declaration list, is
        // not read, so types come from the values as sent.
        for (int i = 2; i < values.Count; i++)
        {
            string name = values[i].Name.StartsWith('@') ? values[i].Name : "@" + values[i].Name;
            parameters[name] = values[i].Value;
            stringParameters[name] = values[i].IsString;
        }
        if (Execute(w, (string)values[0].Value, parameters, stringParameters, 0xFF))
        {
            w.Byte(0x79); w.Int(0); // RETURNSTATUS
        }
        w.Done(0xFE, 0, 0, 0);
        Send(w);
    }

    /// <summary>Runs translated T-SQL; writes result sets, a DONE token, or an error. Returns false on error.</summary>
    /// <param name="doneToken">0xFD (DONE) for a batch, 0xFF (DONEINPROC) inside sp_executesql, where more tokens follow.</param>
    private bool Execute(TdsWriter w, string tsql, Dictionary<string, object> parameters, Dictionary<string, bool> stringParameters, byte doneToken)
    {
        ushort more = doneToken == 0xFF ? (ushort)0x0001 : (ushort)0x0000;
        try
        {
            string sql = TsqlTranslator.Translate(tsql, stringParameters);
            using var cmd = db.CreateCommand();
            cmd.Transaction = transaction;
            cmd.CommandText = sql;
            foreach (var p in parameters)
                if (sql.Contains(p.Key, StringComparison.OrdinalIgnoreCase))
                    cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
            var results = new TdsWriter();
            long lastRows = 0;
            bool any = false;
            using (var reader = cmd.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount == 0) continue;
                    any = true;
                    lastRows = WriteResultSet(results, reader);
                    results.Done(doneToken, 0x0011, 0xC1, lastRows);
                } while (reader.NextResult());
                w.Bytes(results.ToArray());
                if (reader.RecordsAffected >= 0)
                    w.Done(doneToken, (ushort)(0x0010 | more), 0xC3, reader.RecordsAffected);
                else if (!any || more == 0)
                    w.Done(doneToken, more, 0xC1, 0);
            }
            return true;
        }
        catch (Exception e) when (e is SqliteException || e is InvalidOperationException || e is NotSupportedException)
        {
            // Every caught failure becomes error 50000, severity 16, with SQLite's message, so no
            // SQL Server error number reaches the client. Other exception types end the session.
            w.Error(50000, 16, e.Message);
            w.Done(doneToken, 0x0002, 0, 0);
            return false;
        }
    }

    private static long WriteResultSet(TdsWriter w, SqliteDataReader reader)
    {
        int n = reader.FieldCount;
        var rows = new List<object[]>();
        while (reader.Read())
        {
            object[] row = new object[n];
            reader.GetValues(row);
            rows.Add(row);
        }
        var types = new ColumnType[n];
        for (int i = 0; i < n; i++)
            types[i] = ColumnTypes.Of(reader.GetDataTypeName(i), rows.Select(r => r[i]).FirstOrDefault(v => v is not DBNull));
        w.Byte(0x81);
        w.UShort((ushort)n);
        for (int i = 0; i < n; i++)
        {
            w.Int(0);          // user type
            w.UShort(0x0001);  // nullable
            ColumnTypes.WriteTypeInfo(w, types[i], Collation);
            w.Bytes(TdsWriter.BVarChar(reader.GetName(i)));
        }
        foreach (object[] row in rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < n; i++) ColumnTypes.WriteValue(w, types[i], row[i]);
        }
        return rows.Count;
    }

    private void TransactionRequest(byte[] payload)
    {
        var r = new TdsReader(payload, SkipAllHeaders(payload));
        ushort request = r.UShort();
        var w = new TdsWriter();
        byte[] descriptor = new byte[8];
        switch (request)
        {
            case 5: // begin
                ResetConnection();
                // The isolation level and name in the begin request are not read. SQLite's
                // deferred transaction takes its locks only at first use.
                transaction = db.BeginTransaction(deferred: true);
                BinaryPrimitives.WriteInt64LittleEndian(descriptor, ++transactionId);
                w.EnvChange(8, TdsWriter.BVarByte(descriptor), new byte[] { 0 });
                break;
            case 7: // commit
            case 8: // rollback
                BinaryPrimitives.WriteInt64LittleEndian(descriptor, transactionId);
                if (transaction != null)
                {
                    if (request == 7) transaction.Commit(); else transaction.Rollback();
                    transaction.Dispose();
                    transaction = null;
                }
                w.EnvChange(request == 7 ? (byte)9 : (byte)10, new byte[] { 0 }, TdsWriter.BVarByte(descriptor));
                break;
            default:
                w.Error(50000, 16, "unsupported transaction request " + request);
                break;
        }
        w.Done(0xFD, 0, 0, 0);
        Send(w);
    }
}
