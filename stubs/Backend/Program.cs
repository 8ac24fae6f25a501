// Stand-in for the backend servers the app calls: starts BackendServer on 127.0.0.1 at the port
// given on the command line and serves until stopped (Ctrl+C or end of the process). Each --grant
// grants a key reference to a technician, as the backend's administrators do (expiry yyyy-MM-dd,
// UTC); the technician's invitation code is printed, with which their phone registers.
//   mono Backend.exe <port> [assets-directory] [--grant EMAIL,REFERENCE,CUSTOMER,EXPIRY]...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Backend
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            bool valid = args.Length >= 1 && int.TryParse(args[0], out port) && port > 0 && port <= 65535;
            string assets = null;
            var grants = new List<string[]>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--grant" && i + 1 < args.Length)
                {
                    var grant = args[++i].Split(',');
                    valid &= grant.Length == 4 && Expiry(grant[3]) != null;
                    grants.Add(grant);
                }
                else if (assets == null && !args[i].StartsWith("--", StringComparison.Ordinal))
                    assets = args[i];
                else
                    valid = false;
            }
            if (!valid)
            {
                Console.Error.WriteLine("usage: Backend.exe <port> [assets-directory] [--grant EMAIL,REFERENCE,CUSTOMER,YYYY-MM-DD]...");
                return 2;
            }

            var server = new BackendServer(port, assets).Start();
            Console.WriteLine("Backend listening on " + server.BaseUrl);
            var codes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var grant in grants)
                codes[grant[0]] = server.Store.Grant(grant[0], grant[1], grant[2], Expiry(grant[3]).Value);
            foreach (var code in codes)
                Console.WriteLine("Invitation code for " + code.Key + ": " + code.Value);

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

        private static DateTime? Expiry(string text)
        {
            DateTime expiry;
            return DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out expiry) ? expiry : (DateTime?)null;
        }
    }
}
