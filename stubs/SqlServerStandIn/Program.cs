// Stand-in for SQL Server, which cannot be had on these machines: a small TDS server on
// 127.0.0.1 that System.Data.SqlClient connects to. It answers PRELOGIN (no encryption),
// LOGIN7, SQL batches, sp_executesql RPC calls and transaction requests, hands every statement
// to SQLite (Microsoft.Data.Sqlite) after translating the T-SQL (TsqlTranslator.cs), and sends
// the rows back as typed result sets.
// Usage: SqlServerStandIn <port> <database file> <schema.sql applied to a new database file>
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public static class Program
{
    public static void Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = int.Parse(args[0]);
        string dbFile = Path.GetFullPath(args[1]);
        string connectionString = new SqliteConnectionStringBuilder { DataSource = dbFile, DefaultTimeout = 30 }.ToString();
        bool isNew = !File.Exists(dbFile);
        using (var conn = new SqliteConnection(connectionString))
        {
            conn.Open();
            using var wal = conn.CreateCommand();
            wal.CommandText = "PRAGMA journal_mode=WAL";
            wal.ExecuteNonQuery();
            if (isNew && args.Length > 2)
            {
                using var cmd = conn.CreateCommand();
                cmd.CommandText = TsqlTranslator.Translate(File.ReadAllText(args[2]), new Dictionary<string, bool>());
                cmd.ExecuteNonQuery();
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, database {dbFile}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client, connectionString).Run()) { IsBackground = true }.Start();
        }
    }
}
