/*
 * Copies firmware and configuration files to and from a device address by running the external
 * tftp program once per transfer. Each public method picks the remote item name, TftpPut or
 * TftpGet build the arguments, and Tftp runs them with no shell or window, blocking until exit
 * without reading its exit code or output.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace QuaroFen.Smartcard.Reader.OK5x27
{
    public static class TftpFile
    {

        private static void Tftp(string args)
        {
            Process tftpProc = new Process();
            tftpProc.StartInfo.UseShellExecute = false;
            tftpProc.StartInfo.FileName = "tftp";
            tftpProc.StartInfo.CreateNoWindow = true;
            tftpProc.StartInfo.Arguments = args;
            // With UseShellExecute false, Start throws if no tftp executable can be found.
            tftpProc.Start();
            tftpProc.WaitForExit();
        }
        private static string Quote(string value)
        {
            // Strips embedded double quotes, then wraps the value in quotes; null gives "" and a"b
            // gives "ab".
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }
        private static void TftpPut(string ip, string path, string item)
        {
            string args = "-i " + Quote(ip) + " PUT " + Quote(path) + " " + item;
            Tftp(args);
        }
        private static void TftpGet(string ip, string path, string item)
        {
            string args = "-i " + Quote(ip) + " GET " + item + " " + Quote(path);
            Tftp(args);
        }

        public static void LoadFirmware(string ipAddress, string fileName)
        {
            TftpPut(ipAddress, fileName, "firmware");
        }

        public static void LoadNordicFirmware(string ipAddress, string fileName)
        {
            TftpPut(ipAddress, fileName, "bleFw");
        }

        public static void EncryptFirmware(string ipAddress, string fileIn, string fileOut)
        {
            TftpPut(ipAddress, fileIn, "signed");
            // Blocks the calling thread for a fixed 120000 ms before downloading the result under
            // the same item name.
            Thread.Sleep(120000);
            TftpGet(ipAddress, fileOut, "signed");
        }

        public static void LoadConfig(string ipAddress, string fileName)
        {
            TftpPut(ipAddress, fileName, "config");
        }

        public static void GetConfig(string ipAddress, string fileOut)
        {
            TftpGet(ipAddress, fileOut, "config");
        }
    }
}
