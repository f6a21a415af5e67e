// Stand-in for Microsoft SQL Server, written for the queries and fix scripts this program sends.
// Speaks enough TDS 7.4 in clear text for SqlClient: pre-login, login, SQL batches and attention.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.SqlServer
{
    public class SqlServerStub
    {
        // VERSION 15.0.2000, ENCRYPTION 2 (not supported), INSTOPT 0, MARS 0.
        private static readonly byte[] PreLoginReply = { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 7, 208, 0, 0, 2, 0, 0 };
        // SQL_Latin1_General_CP1_CI_AS
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly Database _database;
        private readonly string _user, _password;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;

        /// <summary>
        /// Builds the database from the script at once; a failing statement throws.
        /// </summary>
        public SqlServerStub(string database, string user, string password, string scriptText)
        {
            _database = new Database(database);
            _user = user;
            _password = password;
            _database.RunScript(scriptText);
        }

        /// <summary>
        /// Listens on 127.0.0.1; port 0 picks a free port. Returns the port.
        /// </summary>
        public int Start(int port)
        {
            // Listens on the loopback address only, whereas SQL Server can accept connections on
            // any interface.
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                _clients.ForEach(c => c.Close());
                _clients.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    lock (_clients) _clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                int packetSize = 4096;
                bool loggedIn = false;
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    var output = new MemoryStream();
                    var w = new BinaryWriter(output, Encoding.Unicode);
                    int newSize = packetSize;
                    if (type == 0x12)
                    {
                        w.Write(PreLoginReply);
                    }
                    else if (type == 0x10)
                    {
                        loggedIn = Login(message, w, ref newSize);
                    }
                    else if (!loggedIn)
                    {
                        break;
                    }
                    else if (type == 0x01)
                    {
                        Batch(message, w);
                    }
                    else if (type == 0x06)
                    {
                        // Batches run to completion before the next message is read, so an
                        // attention here only gets its acknowledging DONE and cancels nothing,
                        // unlike SQL Server, which stops the running batch.
                        Done(w, 0x20, 0, 0);
                    }
                    else
                    {
                        // RPC requests, which SqlClient sends for parameterized commands and
                        // stored procedure calls, end in this error, whereas SQL Server runs them.
                        Error(w, new SqlError(50000, 16, "The SQL Server stand-in does not do TDS requests of type " + type + "."));
                    }
                    Send(stream, output.ToArray(), packetSize);
                    packetSize = newSize;
                    if (!loggedIn && type == 0x10) break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                client.Close();
                lock (_clients) _clients.Remove(client);
            }
        }

        /// <summary>
        /// Reads packets up to the one with the end-of-message bit; null when the client has gone.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            var data = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(stream, header)) return null;
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(stream, body)) return null;
                data.Write(body, 0, body.Length);
                if ((header[1] & 1) != 0) return data.ToArray();
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
            }
            return true;
        }

        private static void Send(Stream stream, byte[] data, int packetSize)
        {
            int offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - offset);
                var packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + n == data.Length ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = id++;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < data.Length);
        }

        private static string LoginField(byte[] login, int at)
        {
            return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
        }

        private bool Login(byte[] login, BinaryWriter w, ref int packetSize)
        {
            string user = LoginField(login, 40);
            string database = LoginField(login, 68);
            var password = new byte[BitConverter.ToUInt16(login, 46) * 2];
            for (int i = 0; i < password.Length; i++)
            {
                int b = login[BitConverter.ToUInt16(login, 44) + i] ^ 0xA5;
                password[i] = (byte)((b << 4) | (b >> 4));
            }
            if (!Database.Same(user, _user) || Encoding.Unicode.GetString(password) != _password)
            {
                Error(w, new SqlError(18456, 14, "Login failed for user '" + user + "'."));
                return false;
            }
            // An empty database name puts the client in the one database here, where SQL Server
            // would use the login's default database.
            if (database.Length > 0 && !Database.Same(database, _database.Name))
            {
                Error(w, new SqlError(4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed."));
                return false;
            }
            packetSize = Math.Max(512, Math.Min(32767, BitConverter.ToInt32(login, 8)));
            EnvChange(w, 1, _database.Name, "master");
            EnvChange(w, 4, packetSize.ToString(), "4096");
            WithLength(w, 0xAD, b =>
            {
                b.Write((byte)1);
                b.Write(new byte[] { 0x74, 0, 0, 4 });
                BVarChar(b, "Microsoft SQL Server");
                b.Write(new byte[] { 15, 0, 7, 208 });
            });
            Done(w, 0, 0, 0);
            return true;
        }

        private void Batch(byte[] message, BinaryWriter w)
        {
            int headers = BitConverter.ToInt32(message, 0);
            string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
            var results = new List<Result>();
            SqlError error = null;
            // The lock runs batches from all connections one at a time, while SQL Server runs them
            // concurrently.
            lock (_database)
            {
                try
                {
                    _database.Execute(sql, results);
                }
                catch (Exception e)
                {
                    error = e as SqlError ?? new SqlError(50000, 16, e.Message);
                }
            }
            for (int i = 0; i < results.Count; i++)
            {
                WriteResult(w, results[i], i < results.Count - 1 || error != null ? 1 : 0);
            }
            if (error != null) Error(w, error);
            else if (results.Count == 0) Done(w, 0, 0, 0);
        }

        private static void WriteResult(BinaryWriter w, Result result, int more)
        {
            if (result.Names == null)
            {
                Done(w, more | (result.Count >= 0 ? 0x10 : 0), 0, Math.Max(0, result.Count));
                return;
            }
            // A text column is sent as nvarchar(max) only when one of its values is too long for nvarchar(4000).
            var max = new bool[result.Names.Length];
            w.Write((byte)0x81);
            w.Write((ushort)result.Names.Length);
            for (int i = 0; i < result.Names.Length; i++)
            {
                // Every column is marked nullable with user type 0, whatever the data, while SQL
                // Server reports each column's real nullability.
                w.Write(0);
                w.Write((ushort)1);
                // Only int and nvarchar are sent; any column that is not 'i' goes out as nvarchar,
                // unlike SQL Server's full set of types.
                if (result.Types[i] == 'i')
                {
                    w.Write((byte)0x26);
                    w.Write((byte)4);
                }
                else
                {
                    // SQL Server takes nvarchar(max) from the declared column type, not from the
                    // lengths of the values in this result.
                    max[i] = result.Rows.Exists(r => r[i] != null && ((string)r[i]).Length > 4000);
                    w.Write((byte)0xE7);
                    w.Write((ushort)(max[i] ? 0xFFFF : 8000));
                    w.Write(Collation);
                }
                BVarChar(w, result.Names[i]);
            }
            foreach (object[] row in result.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    byte[] text = row[i] is string ? Encoding.Unicode.GetBytes((string)row[i]) : null;
                    if (result.Types[i] == 'i')
                    {
                        w.Write((byte)(row[i] == null ? 0 : 4));
                        if (row[i] != null) w.Write((int)row[i]);
                    }
                    else if (!max[i])
                    {
                        w.Write((ushort)(text == null ? 0xFFFF : text.Length));
                        if (text != null) w.Write(text);
                    }
                    else if (text == null)
                    {
                        w.Write(ulong.MaxValue);
                    }
                    else
                    {
                        w.Write((ulong)text.Length);
                        if (text.Length > 0)
                        {
                            w.Write(text.Length);
                            w.Write(text);
                        }
                        w.Write(0);
                    }
                }
            }
            Done(w, 0x10 | more, 0xC1, result.Rows.Count);
        }

        private static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        private static void WithLength(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            var buffer = new MemoryStream();
            body(new BinaryWriter(buffer, Encoding.Unicode));
            w.Write(token);
            w.Write((ushort)buffer.Length);
            w.Write(buffer.ToArray());
        }

        private static void EnvChange(BinaryWriter w, byte type, string newValue, string oldValue)
        {
            WithLength(w, 0xE3, b =>
            {
                b.Write(type);
                BVarChar(b, newValue);
                BVarChar(b, oldValue);
            });
        }

        /// <summary>
        /// An ERROR token followed by the DONE that carries the error bit.
        /// </summary>
        private static void Error(BinaryWriter w, SqlError error)
        {
            WithLength(w, 0xAA, b =>
            {
                b.Write(error.Number);
                b.Write((byte)1);
                b.Write(error.Class);
                b.Write((ushort)error.Message.Length);
                b.Write(Encoding.Unicode.GetBytes(error.Message));
                BVarChar(b, "127.0.0.1");
                BVarChar(b, "");
                b.Write(1);
            });
            Done(w, 0x02, 0, 0);
        }

        private static void Done(BinaryWriter w, int status, int command, long count)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)status);
            w.Write((ushort)command);
            w.Write(count);
        }
    }
}
