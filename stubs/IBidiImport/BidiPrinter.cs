// Replacement for the spooler's bidirectional interface (IBidiImport): on Windows a command goes to
// the printer's queue through winspool.drv; where BIDI_PRINTER names a printer stand-in
// ("host:port", e.g. stubs/Printer), it goes to the stand-in over TCP instead.
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace IBidiImport
{
    /// <summary>
    /// Sends a command to a bidirectional printer through its spooler queue, or to the printer
    /// stand-in that BIDI_PRINTER names, and reads back the printer's reply.
    /// </summary>
    public static class BidiPrinter
    {
        /// <summary>
        /// Name of the environment variable that points the commands at a printer stand-in, e.g.
        /// "localhost:5056". Without it they go to the spooler. The variable is read on every call.
        /// </summary>
        public const string PrinterVariable = "BIDI_PRINTER";

        /// <summary>
        /// Writes the command as a RAW document and returns all bytes the printer sends back. The
        /// reply is empty when the queue cannot be opened, the document is refused or the printer
        /// answers nothing.
        /// </summary>
        public static byte[] QueryPrinter(string strPrinterName, byte[] arCommand)
        {
            var strStandIn = Environment.GetEnvironmentVariable(PrinterVariable);
            if (!string.IsNullOrEmpty(strStandIn))
                return QueryStandIn(strStandIn, strPrinterName, arCommand);

            IntPtr hPrinter;
            if (!OpenPrinter(strPrinterName, out hPrinter, IntPtr.Zero))
                return new byte[0];
            try
            {
                var docInfo = new DOC_INFO_1 { pDocName = "BidiQuery", pOutputFile = null, pDatatype = "RAW" };
                if (0 == StartDocPrinter(hPrinter, 1, ref docInfo))
                    return new byte[0];
                int nWritten;
                var bWritten = WritePrinter(hPrinter, arCommand, arCommand.Length, out nWritten);
                EndDocPrinter(hPrinter);
                if (!bWritten)
                    return new byte[0];

                using (var reply = new MemoryStream())
                {
                    var arBuffer = new byte[4096];
                    int nRead;
                    while (ReadPrinter(hPrinter, arBuffer, arBuffer.Length, out nRead) && nRead > 0)
                    {
                        reply.Write(arBuffer, 0, nRead);
                    }
                    return reply.ToArray();
                }
            }
            finally
            {
                ClosePrinter(hPrinter);
            }
        }

        /// <summary>
        /// Sends the printer name, a line end and the command to the stand-in at "host:port" and
        /// returns all bytes it sends back before it closes the connection. A stand-in that is not
        /// running throws a SocketException.
        /// </summary>
        private static byte[] QueryStandIn(string strAddress, string strPrinterName, byte[] arCommand)
        {
            var nColon = strAddress.LastIndexOf(':');
            using (var client = new TcpClient(strAddress.Substring(0, nColon), int.Parse(strAddress.Substring(nColon + 1))))
            using (var stream = client.GetStream())
            using (var reply = new MemoryStream())
            {
                var arName = Encoding.UTF8.GetBytes(strPrinterName + "\n");
                stream.Write(arName, 0, arName.Length);
                stream.Write(arCommand, 0, arCommand.Length);
                client.Client.Shutdown(SocketShutdown.Send);
                stream.CopyTo(reply);
                return reply.ToArray();
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DOC_INFO_1
        {
            public string pDocName;
            public string pOutputFile;
            public string pDatatype;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);
        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int StartDocPrinter(IntPtr hPrinter, int Level, ref DOC_INFO_1 pDocInfo);
        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "WritePrinter", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, byte[] pBuf, int cbBuf, out int pcWritten);
        [DllImport("winspool.drv", EntryPoint = "ReadPrinter", SetLastError = true)]
        private static extern bool ReadPrinter(IntPtr hPrinter, [Out] byte[] pBuf, int cbBuf, out int pNoBytesRead);
    }
}
