// STAND-IN for Microsoft SQL Server, which cannot be had on these machines. It is not part of
// DbBuilder. It listens on 127.0.0.1 (port 1433, or the first argument), speaks enough of the TDS
// protocol (PRELOGIN, LOGIN7, SQL batches) for System.Data.SqlClient, and hands every login and
// every batch on to PostgreSQL through Npgsql: PostgreSQL checks the login and does all the work.
// The database "master" (or none) is PostgreSQL's "postgres"; every value goes back as NVARCHAR
// text. The views sys.databases and sys.master_files that DbBuilder queries are made by setup.sh.
// Environment: PGHOST and PGPORT name the PostgreSQL server (default 127.0.0.1:5432).
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;

/// <summary>
/// Each client gets its own background thread and its own PostgreSQL connection, which is opened at
/// login and disposed with the socket. A reply is built whole in a Tokens buffer and given to
/// Session only when the batch has finished. SQL Server, by contrast, streams results while a batch
/// runs.
/// </summary>
static class SqlServerStandIn
{
    const byte PktReply = 4, PktPrelogin = 0x12, PktLogin7 = 0x10, PktBatch = 1, PktAttention = 6;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        NpgsqlConnection backend = null;
        try
        {
            using NetworkStream net = client.GetStream();
            var session = new Session(net);
            // Messages are handled one at a time on this thread. An attention sent during a batch
            // is therefore read only after the batch has ended, and it is then only acknowledged.
            // SQL Server cancels the running batch instead.
            while (true)
            {
                (byte type, byte[] data) = session.ReadMessage();
                if (data == null) return;
                if (type == PktPrelogin) session.Send(PktReply, Prelogin());
                else if (type == PktLogin7)
                {
                    backend = Login(session, data);
                    if (backend == null) return;
                }
                else if (type == PktBatch && backend != null) RunBatch(session, backend, data);
                else if (type == PktAttention) session.Send(PktReply, Done(0x20, 0));
                else
                {
                    var reply = new Tokens();
                    // This error goes to requests other than prelogin, login, SQL batch and
                    // attention (RPC calls, for example) and to a batch sent before a login. SQL
                    // Server serves such requests.
                    reply.Error(50000, 16, $"Request type {type} is not served by the stand-in");
                    reply.Raw(Done(0x02, 0));
                    session.Send(PktReply, reply.ToArray());
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        finally
        {
            backend?.Dispose();
            client.Dispose();
        }
    }

    static byte[] Prelogin()
    {
        // Options VERSION, ENCRYPTION (2: not supported) and MARS (0), each as token, offset, length.
        byte[] version = { 16, 0, 0, 0, 0, 0 };
        var b = new List<byte>();
        int offset = 3 * 5 + 1;
        void Option(byte token, int length) { b.Add(token); b.Add((byte)(offset >> 8)); b.Add((byte)offset); b.Add(0); b.Add((byte)length); offset += length; }
        Option(0, version.Length);
        Option(1, 1);
        Option(4, 1);
        b.Add(0xFF);
        b.AddRange(version);
        b.Add(2);
        b.Add(0);
        return b.ToArray();
    }

    static string LoginString(byte[] d, int at, bool password = false)
    {
        int offset = BitConverter.ToUInt16(d, at), chars = BitConverter.ToUInt16(d, at + 2);
        byte[] s = new byte[chars * 2];
        Array.Copy(d, offset, s, 0, s.Length);
        if (password)
            for (int i = 0; i < s.Length; i++)
            {
                int x = s[i] ^ 0xA5;
                s[i] = (byte)(((x & 0x0F) << 4) | (x >> 4));
            }
        return Encoding.Unicode.GetString(s);
    }

    static NpgsqlConnection Login(Session session, byte[] d)
    {
        int packetSize = BitConverter.ToInt32(d, 8);
        string user = LoginString(d, 40), password = LoginString(d, 44, true), database = LoginString(d, 68);
        string shown = database == "" ? "master" : database;
        var csb = new NpgsqlConnectionStringBuilder
        {
            Host = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1",
            Port = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "5432"),
            Username = user,
            Password = password,
            Database = shown.Equals("master", StringComparison.OrdinalIgnoreCase) ? "postgres" : shown,
            Pooling = false,
            SslMode = SslMode.Disable,
            CommandTimeout = 0,
        };
        var reply = new Tokens();
        var backend = new NpgsqlConnection(csb.ConnectionString);
        try
        {
            backend.Open();
        }
        catch (Exception e)
        {
            backend.Dispose();
            bool noDatabase = e is PostgresException pe && pe.SqlState == "3D000";
            reply.Error(noDatabase ? 4060 : 18456, 14, noDatabase
                ? $"Cannot open database \"{shown}\" requested by the login. The login failed."
                : $"Login failed for user '{user}'. {e.Message}");
            reply.Raw(Done(0x02, 0));
            session.Send(PktReply, reply.ToArray());
            return null;
        }
        if (packetSize >= 512 && packetSize <= 32767) session.PacketSize = packetSize;
        reply.EnvChange(1, Tokens.BVarChar(shown), Tokens.BVarChar("master"));
        reply.EnvChange(7, Tokens.BVarByte(Collation), new byte[] { 0 });
        reply.EnvChange(4, Tokens.BVarChar(session.PacketSize.ToString()), Tokens.BVarChar("4096"));
        var ack = new List<byte> { 1, 0x74, 0x00, 0x00, 0x04 };
        ack.AddRange(Tokens.BVarChar("SQL Server stand-in"));
        ack.AddRange(new byte[] { 16, 0, 0, 1 });
        reply.Token(0xAD, ack.ToArray());
        reply.Raw(Done(0, 0));
        session.Send(PktReply, reply.ToArray());
        return backend;
    }

    static void RunBatch(Session session, NpgsqlConnection backend, byte[] data)
    {
        int headers = BitConverter.ToInt32(data, 0);
        string sql = Encoding.Unicode.GetString(data, headers, data.Length - headers);
        var reply = new Tokens();
        try
        {
            long affected = 0;
            if (sql.Trim().Length > 0)
            {
                using var cmd = new NpgsqlCommand(sql, backend) { AllResultTypesAreUnknown = true };
                using NpgsqlDataReader reader = cmd.ExecuteReader();
                do
                {
                    if (reader.FieldCount == 0) continue;
                    reply.ColMetadata(Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray());
                    long rows = 0;
                    while (reader.Read())
                    {
                        reply.Row(Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? null : reader.GetString(i)).ToArray());
                        rows++;
                    }
                    reply.Raw(Done(0x11, rows));
                } while (reader.NextResult());
                affected = Math.Max(reader.RecordsAffected, 0);
            }
            reply.Raw(Done(0x10, affected));
        }
        catch (Exception e)
        {
            string state = e is PostgresException pe ? pe.SqlState : "";
            // A PostgreSQL SQLSTATE made only of digits becomes the error number: a script that
            // raises with ERRCODE '50001' gives error 50001. Any other failure gives 50000. SQL
            // Server reports its own error numbers.
            int number = state.Length > 0 && state.All(char.IsDigit) ? int.Parse(state) : 50000;
            reply.Error(number, 16, e is PostgresException p ? p.MessageText : e.Message);
            reply.Raw(Done(0x02, 0));
        }
        session.Send(PktReply, reply.ToArray());
    }

    static byte[] Done(ushort status, long rows)
    {
        var b = new List<byte> { 0xFD };
        b.AddRange(BitConverter.GetBytes(status));
        b.AddRange(BitConverter.GetBytes((ushort)0));
        b.AddRange(BitConverter.GetBytes(rows));
        return b.ToArray();
    }

    /// <summary>Builds the token stream of one reply.</summary>
    sealed class Tokens
    {
        readonly List<byte> b = new List<byte>();

        public static byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
        public static byte[] BVarByte(byte[] v) => new[] { (byte)v.Length }.Concat(v).ToArray();
        public byte[] ToArray() => b.ToArray();
        public void Raw(byte[] bytes) => b.AddRange(bytes);

        public void Token(byte token, byte[] body)
        {
            b.Add(token);
            b.AddRange(BitConverter.GetBytes((ushort)body.Length));
            b.AddRange(body);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue) => Token(0xE3, new[] { type }.Concat(newValue).Concat(oldValue).ToArray());

        public void Error(int number, byte severity, string message)
        {
            var e = new List<byte>();
            e.AddRange(BitConverter.GetBytes(number));
            e.Add(1);
            e.Add(severity);
            e.AddRange(BitConverter.GetBytes((ushort)message.Length));
            e.AddRange(Encoding.Unicode.GetBytes(message));
            e.AddRange(BVarChar("standin"));
            e.Add(0);
            e.AddRange(BitConverter.GetBytes(1));
            Token(0xAA, e.ToArray());
        }

        public void ColMetadata(string[] names)
        {
            b.Add(0x81);
            b.AddRange(BitConverter.GetBytes((ushort)names.Length));
            foreach (string name in names)
            {
                b.AddRange(new byte[] { 0, 0, 0, 0, 0x01, 0x00, 0xE7 });
                b.AddRange(BitConverter.GetBytes((ushort)8000));
                b.AddRange(Collation);
                b.AddRange(BVarChar(name));
            }
        }

        public void Row(string[] values)
        {
            b.Add(0xD1);
            foreach (string v in values)
            {
                if (v == null) { b.AddRange(new byte[] { 0xFF, 0xFF }); continue; }
                // Text longer than 4000 characters is cut to 4000 to fit the declared column
                // length. SQL Server returns such values whole.
                byte[] text = Encoding.Unicode.GetBytes(v.Length > 4000 ? v.Substring(0, 4000) : v);
                b.AddRange(BitConverter.GetBytes((ushort)text.Length));
                b.AddRange(text);
            }
        }
    }

    /// <summary>Reads whole TDS messages and writes replies split at the packet size.</summary>
    sealed class Session
    {
        readonly Stream net;
        public int PacketSize = 4096;

        public Session(Stream net) { this.net = net; }

        public (byte, byte[]) ReadMessage()
        {
            var data = new List<byte>();
            byte[] header = new byte[8];
            while (true)
            {
                if (net.ReadAtLeast(header, 8, false) < 8) return (0, null);
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (net.ReadAtLeast(body, body.Length, false) < body.Length) return (0, null);
                data.AddRange(body);
                if ((header[1] & 0x01) != 0) return (header[0], data.ToArray());
            }
        }

        public void Send(byte type, byte[] payload)
        {
            int max = PacketSize - 8, offset = 0;
            byte packetId = 1;
            do
            {
                int n = Math.Min(max, payload.Length - offset);
                bool last = offset + n >= payload.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Array.Copy(payload, offset, packet, 8, n);
                net.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < payload.Length);
            net.Flush();
        }
    }
}
