// Stand-in for an HDP6600 card printer (a device): takes one command a connection (its name, a line
// end, the command bytes, which are the command's name) and answers from its state as the printer
// does: the success marker, JOB: records for the status, ERR: records for the errors, and the
// consumables' info. The cancel commands remove jobs; the clean and calibrate commands are recorded,
// cleaning the card path ends the clean-printer event and the ribbon and film calibrations report
// their pass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Printer
{
    public class SimulatedPrinter
    {
        private const string Success = "USR_CMD_SUCCESSFUL;";

        /// <summary>The clean-printer events, which cleaning the card path ends.</summary>
        private static readonly int[] CleanEvents = { 12, 540 };

        /// <summary>
        /// The event the ribbon and film calibrations report once passed. The laminators' calibrations
        /// are only recorded: the model's table gives their code (61) the text of a flipper jam.
        /// </summary>
        private static readonly Dictionary<string, ErrorSettings> Calibrations = new Dictionary<string, ErrorSettings>
        {
            { "CalRibbon_cmd", new ErrorSettings { Code = 534, Name = "eHDP_RIBBON_CALIB_OK" } },
            { "CalFilm_cmd", new ErrorSettings { Code = 507, Name = "eHDP_FILM_CALIB_OK" } },
        };

        private readonly TcpListener _listener;

        public SimulatedPrinter(int port, string settingsPath)
        {
            Settings = PrinterSettings.Load(settingsPath);
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public PrinterSettings Settings { get; }

        /// <summary>The clean and calibrate commands done, in order.</summary>
        public List<string> Done { get; } = new List<string>();

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public SimulatedPrinter Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Stop() => _listener.Stop();

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return;
                }
                try
                {
                    using (client)
                    using (var stream = client.GetStream())
                    using (var request = new MemoryStream())
                    {
                        stream.CopyTo(request);
                        var text = Encoding.ASCII.GetString(request.ToArray());
                        var lineEnd = text.IndexOf('\n');
                        var reply = Encoding.ASCII.GetBytes(lineEnd < 0 ? "" : Answer(text.Substring(0, lineEnd), text.Substring(lineEnd + 1)));
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// The reply to one command; empty for another printer's name or a command it does not take.
        /// </summary>
        private string Answer(string printerName, string command)
        {
            if (printerName != Settings.Name)
                return "";
            Console.WriteLine(command);
            switch (command)
            {
                case "PrintJobStatus_cmd":
                    // Three fields a job (ID, name, status); the device status is the last of four.
                    return Success + string.Concat(Settings.Jobs.Select(j => "JOB:" + j.Id + "," + j.Name + "," + j.Status + ";"))
                        + "JOB:,,," + Settings.DeviceStatus + ";";
                case "PrinterError_cmd":
                    // Code, 0, name and the record's number; "00" in the first three marks an empty record.
                    return Success + string.Concat(Settings.Errors.Select((e, i) => "ERR:" + e.Code + ",0," + e.Name + "," + (i + 1) + ";"));
                case "RibbonInfo_cmd":
                    return Info("Ribbon Info:", Settings.Consumables.Ribbon);
                case "FilmInfo_cmd":
                    return Info("Film Info:", Settings.Consumables.Film);
                case "Lam1Info_cmd":
                    return Info("Lam Info:", Settings.Consumables.Lam1);
                case "Lam2Info_cmd":
                    return Info("Lam Info:", Settings.Consumables.Lam2);
                case "CancelAll_cmd":
                    Settings.Jobs.Clear();
                    return Success;
                case "CancelCurrent_cmd":
                    if (Settings.Jobs.Count > 0)
                        Settings.Jobs.RemoveAt(0);
                    return Success;
                case "CleanPrinter_cmd":
                    Settings.Errors.RemoveAll(e => CleanEvents.Contains(e.Code));
                    return Record(command);
                case "CleanFilm_cmd":
                case "CleanLaminator_cmd":
                case "CalLam1_cmd":
                case "CalLam2_cmd":
                    return Record(command);
            }
            ErrorSettings passed;
            if (!Calibrations.TryGetValue(command, out passed))
                return "";
            if (!Settings.Errors.Any(e => e.Code == passed.Code))
                Settings.Errors.Add(passed);
            return Record(command);
        }

        private string Record(string command)
        {
            Done.Add(command);
            return Success;
        }

        /// <summary>A consumable's info: its label, reorder number, ';' and a line end; empty when it is not loaded.</summary>
        private static string Info(string label, string reorderNumber)
        {
            return string.IsNullOrEmpty(reorderNumber) ? "" : label + reorderNumber + ";\r\n";
        }
    }
}
