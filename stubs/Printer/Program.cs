// Stand-in for an HDP6600 card printer (a device): starts SimulatedPrinter on 127.0.0.1 at the port
// given on the command line, with its settings file (printer.json beside it unless another is
// given), and serves until stopped (Ctrl+C or end of the process).
//   mono Printer.exe <port> [settings-file]
using System;
using System.IO;
using System.Threading;

namespace Printer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: Printer.exe <port> [settings-file]");
                return 2;
            }

            var settings = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printer.json");
            var printer = new SimulatedPrinter(port, settings).Start();
            Console.WriteLine(printer.Settings.Name + " listening on 127.0.0.1:" + printer.Port);

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            stopped.WaitOne();
            printer.Stop();
            return 0;
        }
    }
}
