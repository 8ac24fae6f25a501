/*
 * Runs the printer jobs through the CardPrinter model and through the button handlers of the
 * CleanPrinter and CalibrateSensors screens, each test against its own SimulatedPrinter. The
 * constructor starts the simulator and points BidiPrinter.PrinterVariable at it; Dispose clears
 * the variable and stops it. Tests then check the model's return codes, the job and error lists
 * the simulator reports afterwards, and Done, the commands the simulator carried out. As loaded
 * from printer.json, the simulator holds jobs 7 and 8 and errors 540, 528 and 351.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HDP6600.DriverUI.dvm;
using HDP6600.DriverUI.utl.PrinterControls;
using IBidiImport;
using Model_HDP6600;
using ModelExtenderPlugin;
using Printer;
using Xunit;

// The screens of this class and ViewSetupTests must not be built on two threads at once (libgdiplus),
// and BIDI_PRINTER is one setting for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HDP6600.Tests.Jobs
{
    /// <summary>
    /// The printer jobs through the model and the screens' handlers, against the printer stand-in
    /// started with its shipped printer.json on a free port.
    /// </summary>
    public class PrinterJobsTests : IDisposable
    {
        private const string Name = "HDP6600 Card Printer";
        private readonly SimulatedPrinter _printer;
        private readonly CardPrinter _model = new CardPrinter();

        public PrinterJobsTests()
        {
            // Port 0 lets the system pick a free port; Start returns the simulator, whose Port is
            // then known.
            _printer = new SimulatedPrinter(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printer.json")).Start();
            Environment.SetEnvironmentVariable(BidiPrinter.PrinterVariable, "localhost:" + _printer.Port);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(BidiPrinter.PrinterVariable, null);
            _printer.Stop();
        }

        /// <summary>
        /// Formats each job as 'ID StringID DeviceID', comma-joined, so an empty queue gives an
        /// empty string; a non-zero status code fails the test.
        /// </summary>
        private string Jobs()
        {
            Assert.Equal(0, _model.QueryPrinterStatus(Name, out _, out var jobs));
            return string.Join(",", jobs.Select(j => j.ID + " " + j.StringID + " " + j.DeviceID));
        }

        /// <summary>
        /// Formats each error as 'DeviceID severity', comma-joined, in the order the simulator
        /// reports them.
        /// </summary>
        private string Errors()
        {
            Assert.Equal(0, _model.QueryPrinterError(Name, out var errors));
            return string.Join(",", errors.Select(e => e.DeviceID + " " + e.SResponseType));
        }

        /// <summary>
        /// Both lamination modules are on so that the screens show the laminator tabs whose buttons
        /// the theories click.
        /// </summary>
        private static PrinterProperties Properties()
        {
            var props = new PrinterProperties { PrinterName = Name };
            props.DeviceConfig.LaminationModule1 = true;
            props.DeviceConfig.LaminationModule2 = true;
            return props;
        }

        private static void Click(Control screen, string button)
        {
            var control = screen.Controls.Find(button, true).Single();
            // OnClick is protected, so reflection raises Click directly; PerformClick would do
            // nothing here, because the screen is never shown and the button cannot be selected.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void QueryPrinterStatus_ReadsTheJobsAndTheDeviceStatus()
        {
            Assert.Equal(0, _model.QueryPrinterStatus(Name, out var device, out var jobs));

            Assert.Equal(DeviceStatus.ready, device);
            Assert.Equal("7 Badge 20,8 Visitor 0", string.Join(",", jobs.Select(j => j.ID + " " + j.StringID + " " + j.DeviceID)));
        }

        [Fact]
        public void QueryPrinterStatus_OfAnotherPrinter_GetsNoReply()
        {
            // An unknown printer name gives -2, the notStarted status and an empty, non-null job
            // list.
            Assert.Equal(-2, _model.QueryPrinterStatus("Other Printer", out var device, out var jobs));

            Assert.Equal(DeviceStatus.notStarted, device);
            Assert.Empty(jobs);
        }

        [Fact]
        public void QueryPrinterError_ReadsTheErrorsWithTheirSeverity()
        {
            Assert.Equal("540 noChange,528 warning,351 warning", Errors());
        }

        [Fact]
        public void QueryPrinterError_QueuesTheConsumablesReorderNumbers()
        {
            // Reading the errors first is what queues the reorder numbers that GetErrorString
            // appends to these descriptions.
            Errors();

            _model.GetErrorString(528, out var ribbon, out _, out _);
            _model.GetErrorString(351, out var lam1, out _, out _);
            Assert.EndsWith(": RB-6600-YMCK)", ribbon);
            Assert.EndsWith(": LM-6600-P1)", lam1);
        }

        [Fact]
        public void CancelPrintJob_All_EmptiesTheQueue()
        {
            // Job ID -1 cancels every job.
            Assert.Equal(0, _model.CancelPrintJob(Name, -1, "user"));

            Assert.Equal("", Jobs());
        }

        [Fact]
        public void CancelPrintJob_One_CancelsTheCurrentJob()
        {
            // Only job 7 goes; job 8 stays queued.
            Assert.Equal(0, _model.CancelPrintJob(Name, 7, "user"));

            Assert.Equal("8 Visitor 0", Jobs());
        }

        [Fact]
        public void CleanPrinterDialog_Clean_CleansThePrinterAndEndsTheEvent()
        {
            int result;
            using (var timer = new Timer { Interval = 100 })
            {
                // ShowEventDlg does not return until the dialog closes, so this timer, ticking on
                // the same thread's message loop, waits for the dialog to open, stops itself so it
                // acts once, then accepts and closes it.
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<CleanPrinterForm>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    timer.Stop();
                    dialog.AcceptButton.PerformClick();
                    dialog.Close();
                };
                timer.Start();
                result = _model.ShowEventDlg(null, Name, 540);
            }

            Assert.Equal((int)DialogResult.OK, result);
            // Exactly one command was carried out, and error 540 is gone from the list.
            Assert.Equal(new[] { "CleanPrinter_cmd" }, _printer.Done);
            Assert.Equal("528 warning,351 warning", Errors());
        }

        [Theory]
        [InlineData("simpleButtonStartClean", "CleanPrinter_cmd")]
        [InlineData("btn_cleanFilm", "CleanFilm_cmd")]
        [InlineData("btn_cleanLaminator", "CleanLaminator_cmd")]
        public void CleanPrinter_Button_SendsItsClean(string button, string command)
        {
            using (var screen = new CleanPrinter())
            {
                screen.InitializeView(Properties());
                Click(screen, button);
            }

            // Done holds only the button's command, so setting up and disposing the screen sent
            // nothing else.
            Assert.Equal(new[] { command }, _printer.Done);
        }

        [Theory]
        [InlineData("simpleButtonCalRibbon", "CalRibbon_cmd")]
        [InlineData("simpleButtonCalFilm", "CalFilm_cmd")]
        [InlineData("simpleButtonCalLam1", "CalLam1_cmd")]
        [InlineData("simpleButtonCalLam2", "CalLam2_cmd")]
        public void CalibrateSensors_Button_SendsItsCalibration(string button, string command)
        {
            using (var screen = new CalibrateSensors())
            {
                screen.InitializeView(Properties());
                Click(screen, button);
            }

            Assert.Equal(new[] { command }, _printer.Done);
        }
    }
}
