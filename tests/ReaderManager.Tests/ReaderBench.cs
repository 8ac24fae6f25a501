using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Backend;
using Newtonsoft.Json.Linq;
using QuaroFen;
using QuaroFen.ArtemisManager.Forms;
using Reader;
using Xunit;

namespace ReaderManager.Tests
{
    /// <summary>
    /// The bench of the reader jobs: the app's start on the phone stand-in, signed in against the
    /// backend stand-in in this process, with simulated readers (stubs/Reader) in the phone's
    /// Bluetooth reach, put there as the program's start does, from a READER_SETTINGS list of
    /// settings files: each is the shipped reader.json with the test's own changes.
    /// </summary>
    public abstract class ReaderBench : IDisposable
    {
        protected const string Tech = "tech@example.com";
        protected const string Password = "Secret#123";
        protected const string KeyReference = "MOB0001";

        /// <summary>The ADF OID of the technician's key reference as a soft Seos admin key.</summary>
        protected static readonly string AdminAdf = "2B0601040181E43801010201180102" + Util.ByteArrayToHexString(Encoding.ASCII.GetBytes(KeyReference));

        protected readonly string baseUrl;
        protected readonly BackendServer backend;
        private protected readonly AppStart phone = new AppStart();
        readonly string settingsDir = Path.Combine(Path.GetTempPath(), "readermanager-readers-" + Guid.NewGuid().ToString("N"));
        readonly List<ReaderPeripheral> readers = new List<ReaderPeripheral>();

        protected ReaderBench()
        {
            int port = Account.AccountPhone.FreePort();
            baseUrl = "http://localhost:" + port + "/";
            backend = new BackendServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets")).Start();
            Environment.SetEnvironmentVariable(BackEndConfiguration.BackEndUrlVariable, baseUrl);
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

        /// <summary>Puts readers in reach, each with its own address, name and signal strength and the changes given.</summary>
        protected SimulatedReader[] InReach(Action<JObject> change, params (string address, string name, int rssi)[] devices)
        {
            var files = new List<string>();
            foreach (var d in devices)
            {
                var settings = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "reader.json")));
                settings["address"] = d.address;
                settings["name"] = d.name;
                settings["rssi"] = d.rssi;
                Item(settings, "030107030A04")["value"] = Encoding.UTF8.GetByteCount(d.name).ToString("X2") + Util.ByteArrayToHexString(Encoding.UTF8.GetBytes(d.name));
                change?.Invoke(settings);
                var file = Path.Combine(settingsDir, d.name + ".json");
                File.WriteAllText(file, settings.ToString());
                files.Add(file);
            }
            var added = ReaderPeripheral.AddNearby(string.Join(Path.PathSeparator.ToString(), files)).ToList();
            readers.AddRange(added);
            return added.Select(r => r.Reader).ToArray();
        }

        /// <summary>The configuration item of a reader's settings with the OID given.</summary>
        protected static JToken Item(JObject settings, string oid) => settings["configurationItems"].Single(i => (string)i["oid"] == oid);

        // The phone keeps its Bluetooth stack across the app's starts in this process: each test's
        // readers get addresses of their own, so no link of an earlier test is taken for theirs.
        static int lastAddress;

        protected static string NextAddress() => "00:17:7A:01:5B:" + System.Threading.Interlocked.Increment(ref lastAddress).ToString("X2");

        protected SimulatedReader OneInReach(Action<JObject> change = null) => InReach(change, (NextAddress(), "SimReader-5A01", -58))[0];

        /// <summary>
        /// A reader in reach whose Seos admin configuration holds the technician's key reference as
        /// its soft key, granted to the technician by the backend, and a first start that signs the
        /// technician in and registers the phone with the invitation code of that grant.
        /// </summary>
        protected SimulatedReader AuthorizedForOneInReach(Action<JObject> change = null)
        {
            string keySet = string.Concat(new[] { AdminAdf, AdminAdf + "01", AdminAdf + "02", AdminAdf + "03", AdminAdf + "04", "01", "00" }.Select(field => (field.Length / 2).ToString("X2") + field));
            var reader = OneInReach(settings =>
            {
                Item(settings, "030107020E00")["value"] = keySet;
                change?.Invoke(settings);
            });
            string code = backend.Store.Grant(Tech, KeyReference, "Acme", DateTime.UtcNow.AddDays(30));
            phone.Run(AppStart.SigningIn(Tech, Password,
                "tap Settings", "tap Enter Invitation Code", "type inviteCodeEntry " + code, "tap Register",
                "until This phone is registered with the invitation code."));
            return reader;
        }

        /// <summary>The next start, still signed in: the reader's inspection started.</summary>
        protected static string[] Inspecting(params string[] then) =>
            new[] { "tap Home", "tap Scan For iCLASS SE Readers", "until SimReader-5A01 |", "tap SimReader-5A01", "tap 1. Inspect" }
                .Concat(then).ToArray();

        /// <summary>The next start, still signed in: the reader inspected, its report offering templates.</summary>
        protected static string[] Inspected(params string[] then) => Inspecting(new[] { "until (Apply Template)" }.Concat(then).ToArray());

        /// <summary>What the screen showed after the typed line given (its last occurrence).</summary>
        internal static string After(string shown, string line)
        {
            int at = shown.LastIndexOf("> " + line, StringComparison.Ordinal);
            Assert.True(at >= 0, shown);
            return shown.Substring(at);
        }

        /// <summary>What the screen showed before the typed line given (its last occurrence).</summary>
        protected static string Before(string shown, string line)
        {
            int at = shown.LastIndexOf("> " + line, StringComparison.Ordinal);
            Assert.True(at >= 0, shown);
            return shown.Substring(0, at);
        }
    }
}
