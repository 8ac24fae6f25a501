// Stand-in for the backend servers the app calls: starts BackendServer on 127.0.0.1 at the port
// given on the command line and serves until stopped (Ctrl+C or end of the process).
//   mono Backend.exe <port> [assets-directory]
using System;
using System.Threading;

namespace Backend
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: Backend.exe <port> [assets-directory]");
                return 2;
            }

            var server = new BackendServer(port, args.Length > 1 ? args[1] : null).Start();
            Console.WriteLine("Backend listening on " + server.BaseUrl);

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            stopped.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
