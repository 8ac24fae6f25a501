using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.StandIn;
using Backend;
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Forms;
using Reader;
using Xunit;

namespace ReaderManager.Tests.Reader
{
    /// <summary>
    /// The reader jobs, each from the app's start on the phone stand-in with typed lines, signed in
    /// against the backend stand-in in this process, with simulated readers (stubs/Reader) in the
    /// phone's Bluetooth reach.
    /// </summary>
    [Collection("phone")]
    public sealed class ReaderJobs : IDisposable
    {
        const string Tech = "tech@example.com";
        const string Password = "Secret#123";

        readonly BackendServer backend;
        readonly AppStart phone = new AppStart();
        readonly string settingsDir = Path.Combine(Path.GetTempPath(), "readermanager-readers-" + Guid.NewGuid().ToString("N"));
        readonly List<ReaderPeripheral> readers = new List<ReaderPeripheral>();

        public ReaderJobs()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            backend = new BackendServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets")).Start();
            Environment.SetEnvironmentVariable(BackEndConfiguration.BackEndUrlVariable, "http://localhost:" + port + "/");
            backend.Store.AddUser(Tech, Password, "Terry", "Tech", true);
            Directory.CreateDirectory(settingsDir);
        }

        public void Dispose()
        {
            readers.ForEach(Android.StandIn.SimulatedPeripherals.Remove);
            phone.Dispose();
            backend.Stop();
            Environment.SetEnvironmentVariable(BackEndConfiguration.BackEndUrlVariable, null);
            Directory.Delete(settingsDir, true);
        }

        /// <summary>
        /// Puts readers in reach as the program's start does, from a READER_SETTINGS list of settings
        /// files: each is the shipped reader.json with its own address, name and signal strength.
        /// </summary>
        SimulatedReader[] InReach(params (string address, string name, int rssi)[] devices)
        {
            var files = new List<string>();
            foreach (var d in devices)
            {
                var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reader.json")));
                settings["address"] = d.address;
                settings["name"] = d.name;
                settings["rssi"] = d.rssi;
                foreach (var item in settings["configurationItems"].Where(i => (string)i["oid"] == "030107030A04"))
                    item["text"] = d.name;
                var file = Path.Combine(settingsDir, d.name + ".json");
                File.WriteAllText(file, settings.ToString());
                files.Add(file);
            }
            readers.AddRange(ReaderPeripheral.AddNearby(string.Join(Path.PathSeparator.ToString(), files)));
            return readers.Select(r => r.Reader).ToArray();
        }

        // The phone keeps its Bluetooth stack across the app's starts in this process: each test's
        // readers get addresses of their own, so no link of an earlier test is taken for theirs.
        static int lastAddress;

        static string NextAddress() => "00:17:7A:01:5B:" + System.Threading.Interlocked.Increment(ref lastAddress).ToString("X2");

        SimulatedReader OneInReach() => InReach((NextAddress(), "SimReader-5A01", -58))[0];

        static string[] Scanning(params string[] then) =>
            new[] { "tap Agree", "type emailEntry " + Tech, "type passwordEntry " + Password, "tap Sign In", "tap Scan For iCLASS SE Readers" }
                .Concat(then).ToArray();

        static string After(string shown, string line)
        {
            int at = shown.LastIndexOf("> " + line, StringComparison.Ordinal);
            Assert.True(at >= 0, shown);
            return shown.Substring(at);
        }

        static string Before(string shown, string line)
        {
            int at = shown.LastIndexOf("> " + line, StringComparison.Ordinal);
            Assert.True(at >= 0, shown);
            return shown.Substring(0, at);
        }

        [Fact]
        public void ScanningListsTheAdvertisingReadersStrongestSignalFirst()
        {
            string far = NextAddress(), near = NextAddress();
            InReach((far, "Far-Door", -80), (near, "Near-Door", -41));

            string shown = phone.Run(Scanning("until Far-Door |", "until Near-Door |", "tap Near-Door", "tap Cancel"));

            string list = Before(shown, "tap Near-Door");
            string last = list.Substring(list.LastIndexOf("=== Nearby Readers ===", StringComparison.Ordinal));
            Assert.Contains("- Near-Door | " + near + " | -41 dBm", last);
            Assert.Contains("- Far-Door | " + far + " | -80 dBm", last);
            Assert.True(last.IndexOf("Near-Door", StringComparison.Ordinal) < last.IndexOf("Far-Door", StringComparison.Ordinal), last);
            string sheet = After(shown, "tap Near-Door");
            Assert.Contains("--- dialog: Select Operation ---", sheet);
            Assert.DoesNotContain("3. Remove Tag", sheet);
        }

        [Fact]
        public void LocatingConnectsToTheReaderAndMakesItBeep()
        {
            var reader = OneInReach();
            var beeps = new List<TimeSpan>();
            reader.Beeped += beeps.Add;

            string shown = phone.Run(Scanning("until SimReader-5A01 |", "tap SimReader-5A01", "tap 2. Locate", "until The reader beeped.", "tap Close"));

            string popup = Before(shown, "tap Close");
            Assert.Contains("--- popup: Locate Reader ---", popup);
            Assert.Contains("The reader beeped.", popup);
            Assert.Single(beeps);
            Assert.True(beeps[0] > TimeSpan.Zero);
            Assert.False(reader.IsConnected);
        }

        [Fact]
        public void TaggingAReaderShowsTheTagOnTheNextScanAndRemovingTheTagDropsIt()
        {
            string address = OneInReach().Address;

            string shown = phone.Run(Scanning(
                "until SimReader-5A01 |", "tap SimReader-5A01", "tap 2. Locate", "until The reader beeped.",
                "tap Tag", "type readerTagEntry Lobby door", "tap Save", "until The tag was saved.", "tap Close", "tap Close",
                "tap Start Scan", "until Lobby door |", "tap Lobby door", "tap 3. Remove Tag", "tap Start Scan", "until SimReader-5A01 |", "tap SimReader-5A01"));

            string tagged = Before(shown, "tap Lobby door");
            tagged = tagged.Substring(tagged.LastIndexOf("=== Nearby Readers ===", StringComparison.Ordinal));
            Assert.Contains("- SimReader-5A01 | Lobby door | " + address + " | -58 dBm", tagged);
            Assert.Contains("3. Remove Tag", Before(After(shown, "tap Lobby door"), "tap 3. Remove Tag"));
            string untagged = After(shown, "tap SimReader-5A01");
            Assert.DoesNotContain("Lobby door", untagged);
            Assert.DoesNotContain("3. Remove Tag", untagged);
        }

        [Fact]
        public void InspectingReadsTheReaderAndReportsThatTheTechnicianHoldsNoKeyForIt()
        {
            var reader = OneInReach();

            string shown = phone.Run(Scanning("until SimReader-5A01 |", "tap SimReader-5A01", "tap 1. Inspect", "until (Share with Support)", "tap Share with Support"));

            string report = Before(shown, "tap Share with Support");
            report = report.Substring(report.LastIndexOf("=== Inspection Report ===", StringComparison.Ordinal));
            Assert.Contains("You are not authorized to upgrade this reader.", report);
            Assert.DoesNotContain("Inspection failed", report);
            Assert.DoesNotContain("--- popup: Inspecting ---", report);
            Assert.False(reader.IsConnected);
        }

        [Fact]
        public void SharingAnInspectionWithSupportStoresTheIncidentAndShowsItsId()
        {
            OneInReach();

            string shown = phone.Run(Scanning("until SimReader-5A01 |", "tap SimReader-5A01", "tap 1. Inspect", "until (Share with Support)", "tap Share with Support", "until Incident ID", "tap Close"));

            string shared = Before(After(shown, "tap Share with Support"), "tap Close");
            Assert.Contains("--- popup: Shared with Support ---", shared);
            var id = System.Text.RegularExpressions.Regex.Match(shared, "Incident ID: ([A-Z1-9]{10})").Groups[1].Value;
            Assert.NotEmpty(id);
            Assert.Contains(id, backend.Store.Database.Get("").ToString());
        }
    }
}
