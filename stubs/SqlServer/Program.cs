// Stand-in for Microsoft SQL Server, written for the queries and fix scripts this program sends.
using System;
using System.IO;
using System.Threading;

namespace Stubs.SqlServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 5 || !int.TryParse(args[0], out port) || port < 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: SqlServer.exe <port> <database> <user> <password> <script.sql>");
                return 2;
            }
            // Serves one database with one login, unlike SQL Server, which holds many of each.
            var stub = new SqlServerStub(args[1], args[2], args[3], File.ReadAllText(args[4]));
            port = stub.Start(port);
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
