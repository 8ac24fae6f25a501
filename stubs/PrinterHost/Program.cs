// Stand-in for the printer driver's host. Like a status monitor it finds the printer model for the
// "HDP6600 Card Printer" driver among the MEF parts in HDP6600.dll, reads the printer's status and
// errors and turns their codes into text, and cancels jobs; like the driver UI it shows the
// printer-control screens (CleanPrinter, CalibrateSensors) for the printer's properties.
// Usage: PrinterHost.exe [printer name] [--lamination] [--close-after seconds]
// --lamination: the printer has both lamination modules, which the driver otherwise learns from the
// spooler's printer data. BIDI_PRINTER points the printer commands at a printer stand-in, and
// SPOOLER_DATA the printer data at the spooler's stand-in (stubs/Spooler); "Save printer data" caches
// the properties the screens hold there, for the next start to restore.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using HDP6600.DriverUI;
using HDP6600.DriverUI.dvm;
using HDP6600.DriverUI.utl.PrinterControls;
using ModelExtenderPlugin;

namespace PrinterHost
{
    public class Program
    {
        private const string DriverName = "HDP6600 Card Printer";

        [ImportMany(typeof(IPrinterModel))]
        private IEnumerable<Lazy<IPrinterModel, IDictionary<string, object>>> _models = null;

        private IPrinterModel _model;
        private string _printerName;
        private bool _lamination;
        private TextBox _log;

        [STAThread]
        public static int Main(string[] args)
        {
            var names = new List<string>(args);
            var closeAfter = 0;
            var at = names.IndexOf("--close-after");
            if (at >= 0)
            {
                closeAfter = int.Parse(names[at + 1]);
                names.RemoveRange(at, 2);
            }
            var program = new Program { _lamination = names.Remove("--lamination") };
            return program.Run(names.Count > 0 ? names[0] : DriverName, closeAfter);
        }

        private int Run(string printerName, int closeAfter)
        {
            _printerName = printerName;
            using (var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "HDP6600.dll"))
            using (var container = new CompositionContainer(catalog))
            {
                container.ComposeParts(this);
                _model = _models.Where(m => DriverName.Equals(m.Metadata["DriverName"])).Select(m => m.Value).FirstOrDefault();
                if (_model == null)
                {
                    Console.Error.WriteLine("No printer model for " + DriverName);
                    return 1;
                }

                Application.EnableVisualStyles();
                // Calls made from the screens' buttons end here when the printer cannot be reached.
                Application.ThreadException += (s, e) => Log("Error: " + e.Exception.GetType().Name + ": " + e.Exception.Message);
                using (var form = BuildForm())
                {
                    if (closeAfter > 0)
                    {
                        var timer = new Timer { Interval = closeAfter * 1000 };
                        timer.Tick += (s, e) => form.Close();
                        timer.Start();
                    }
                    form.Shown += (s, e) => QueryStatus();
                    Application.Run(form);
                }
            }
            return 0;
        }

        private Form BuildForm()
        {
            var form = new Form { Text = DriverName + " - " + _printerName, ClientSize = new Size(560, 620) };
            _log = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

            var props = new PrinterProperties { PrinterName = _printerName, ModelName = "HDP6600" };
            Call("Printer data", () => !props.AdminAccess ? "unknown printer" : props.RestoreFromCache() ? "restored" : "not cached");
            if (_lamination)
            {
                props.DeviceConfig.LaminationModule1 = true;
                props.DeviceConfig.LaminationModule2 = true;
            }

            var tabs = new TabControl { Dock = DockStyle.Top, Height = 370 };
            foreach (var control in new Control[] { new CleanPrinter(), new CalibrateSensors() })
            {
                ((IPrinterControl)control).InitializeView(props);
                form.FormClosed += ((IPrinterControl)control).OnClose;
                control.Dock = DockStyle.Fill;
                var page = new TabPage(control.GetType().Name);
                page.Controls.Add(control);
                tabs.TabPages.Add(page);
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36 };
            buttons.Controls.Add(Button("Refresh status", QueryStatus));
            buttons.Controls.Add(Button("Cancel all jobs", () => Call("CancelPrintJob", () => _model.CancelPrintJob(_printerName, -1, Environment.UserName).ToString())));
            buttons.Controls.Add(Button("Clean printer event", () => Call("ShowEventDlg", () => _model.ShowEventDlg(form, _printerName, 540).ToString())));
            buttons.Controls.Add(Button("Save printer data", () => Call("Save printer data", () => props.SaveToCache() ? "saved" : "not saved")));

            form.Controls.Add(_log);
            form.Controls.Add(buttons);
            form.Controls.Add(tabs);
            return form;
        }

        private static Button Button(string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            return button;
        }

        /// <summary>
        /// Reads the job and device status and the printer errors, and writes each code with its text.
        /// </summary>
        private void QueryStatus()
        {
            Call("QueryPrinterStatus", () =>
            {
                DeviceStatus devStatus;
                List<QueryResponse> jobs;
                var ret = _model.QueryPrinterStatus(_printerName, out devStatus, out jobs);
                foreach (var job in jobs)
                {
                    string desc;
                    _model.GetStatusString(job.DeviceID, out desc);
                    Log("  job " + job.ID + ": " + job.DeviceID + " " + desc);
                }
                return ret + ", device " + devStatus;
            });
            Call("QueryPrinterError", () =>
            {
                List<QueryResponse> errors;
                var ret = _model.QueryPrinterError(_printerName, out errors);
                foreach (var error in errors)
                {
                    string desc, cause, resolve;
                    _model.GetErrorString(error.DeviceID, out desc, out cause, out resolve);
                    Log("  " + error.SResponseType + " " + error.DeviceID + ": " + desc + " / " + cause + " / " + resolve);
                }
                return ret.ToString();
            });
        }

        /// <summary>
        /// Runs one call to the printer and logs its result, or the error when neither the printer's
        /// spooler nor a printer stand-in can be reached.
        /// </summary>
        private void Call(string name, Func<string> call)
        {
            try
            {
                Log(name + ": " + call());
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is IOException || e is SocketException)
            {
                Log(name + ": " + (e is SocketException ? "printer" : "spooler") + " not reachable (" + e.GetType().Name + ")");
            }
        }

        private void Log(string line)
        {
            Console.WriteLine(line);
            _log?.AppendText(line + Environment.NewLine);
        }
    }
}
