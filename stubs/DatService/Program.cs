// Stand-in for the error-report and registration web service that the program talks to.
// It is not the real service: it logs error reports to a file and refuses every registration.
using System;
using System.Threading;

namespace Stubs.DatService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port) || port < 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: DatService.exe <port> <logfile>");
                return 2;
            }
            var stub = new DatServiceStub(args[1]);
            port = stub.Start(port);
            Console.WriteLine("listening on " + stub.Url);
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
