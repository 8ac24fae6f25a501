/*
 * Runs each reader job from a fresh app start with typed lines and checks what the screen showed:
 * scanning and ordering by signal, locating with a beep, tagging and untagging, inspecting with
 * and without authorization, sharing an inspection with support, the detailed configuration
 * editor, firmware versions and renaming. The bench helpers put simulated readers in reach and,
 * for the authorized jobs, run a first start that registers the phone. The tests then pick slices
 * of the screen text around typed lines with After and Before, which both match the last
 * occurrence of a line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ReaderManager.Tests.Reader
{
    /// <summary>
    /// The reader jobs, each from the app's start on the phone stand-in with typed lines, signed in
    /// against the backend stand-in in this process, with simulated readers (stubs/Reader) in the
    /// phone's Bluetooth reach.
    /// </summary>
    [Collection("phone")]
    public sealed class ReaderJobs : ReaderBench
    {
        /// <summary>
        /// Each of these starts signs in and waits for the Home page before tapping the scan
        /// button, so the given lines run on the scan page.
        /// </summary>
        static string[] Scanning(params string[] then) =>
            AppStart.SigningIn(Tech, Password, new[] { "tap Scan For iCLASS SE Readers" }.Concat(then).ToArray());

        [Fact]
        public void ScanningListsTheAdvertisingReadersStrongestSignalFirst()
        {
            string far = NextAddress(), near = NextAddress();
            // A null change leaves reader.json as shipped apart from address, name, signal
            // strength and the name item.
            InReach(null, (far, "Far-Door", -80), (near, "Near-Door", -41));

            string shown = phone.Run(Scanning("until Far-Door |", "until Near-Door |", "tap Near-Door", "tap Cancel"));

            // The scan list is redrawn as readers turn up, so only the last "Nearby Readers"
            // heading before the tap is sure to list both readers.
            string list = Before(shown, "tap Near-Door");
            string last = list.Substring(list.LastIndexOf("=== Nearby Readers ===", StringComparison.Ordinal));
            Assert.Contains("- Near-Door | " + near + " | -41 dBm", last);
            Assert.Contains("- Far-Door | " + far + " | -80 dBm", last);
            // At -41 dBm Near-Door is stronger than Far-Door at -80 dBm, so it must be listed
            // first.
            Assert.True(last.IndexOf("Near-Door", StringComparison.Ordinal) < last.IndexOf("Far-Door", StringComparison.Ordinal), last);
            string sheet = After(shown, "tap Near-Door");
            Assert.Contains("--- dialog: Select Operation ---", sheet);
            // An untagged reader's sheet offers no Remove Tag option.
            Assert.DoesNotContain("3. Remove Tag", sheet);
        }

        [Fact]
        public void LocatingConnectsToTheReaderAndMakesItBeep()
        {
            var reader = OneInReach();
            var beeps = new List<TimeSpan>();
            // Each beep the simulated reader makes is recorded with its duration.
            reader.Beeped += beeps.Add;

            string shown = phone.Run(Scanning("until SimReader-5A01 |", "tap SimReader-5A01", "tap 2. Locate", "until The reader beeped.", "tap Close"));

            string popup = Before(shown, "tap Close");
            Assert.Contains("--- popup: Locate Reader ---", popup);
            Assert.Contains("The reader beeped.", popup);
            Assert.Single(beeps);
            Assert.True(beeps[0] > TimeSpan.Zero);
            // Once the locate popup is closed, the link to the reader must be down again.
            Assert.False(reader.IsConnected);
        }

        [Fact]
        public void TaggingAReaderShowsTheTagOnTheNextScanAndRemovingTheTagDropsIt()
        {
            string address = OneInReach().Address;

            // The reader is tagged from the locate popup, then found by its tag on a rescan, and
            // then untagged and found by its own name on a third scan.
            string shown = phone.Run(Scanning(
                "until SimReader-5A01 |", "tap SimReader-5A01", "tap 2. Locate", "until The reader beeped.",
                "tap Tag", "type readerTagEntry Lobby door", "tap Save", "until The tag was saved.", "tap Close", "tap Close",
                "tap Start Scan", "until Lobby door |", "tap Lobby door", "tap 3. Remove Tag", "tap Start Scan", "until SimReader-5A01 |", "tap SimReader-5A01"));

            string tagged = Before(shown, "tap Lobby door");
            tagged = tagged.Substring(tagged.LastIndexOf("=== Nearby Readers ===", StringComparison.Ordinal));
            // The tagged row shows name, tag, address and the -58 dBm that OneInReach gives every
            // reader.
            Assert.Contains("- SimReader-5A01 | Lobby door | " + address + " | -58 dBm", tagged);
            Assert.Contains("3. Remove Tag", Before(After(shown, "tap Lobby door"), "tap 3. Remove Tag"));
            // LastIndexOf picks the final tap on the reader's own name, which follows the tag's
            // removal, not the first one in the scan.
            string untagged = After(shown, "tap SimReader-5A01");
            Assert.DoesNotContain("Lobby door", untagged);
            Assert.DoesNotContain("3. Remove Tag", untagged);
        }

        [Fact]
        public void InspectingReadsTheReaderAndReportsThatTheTechnicianHoldsNoKeyForIt()
        {
            // OneInReach grants nothing, so the technician holds no key for this reader.
            var reader = OneInReach();

            string shown = phone.Run(Scanning("until SimReader-5A01 |", "tap SimReader-5A01", "tap 1. Inspect", "until (Share with Support)", "tap Share with Support"));

            // The report is taken from its last heading before the share tap, with no inspection
            // popup left over and no failure.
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

        [Fact]
        public void InspectingForAnAuthorizedTechnicianReportsTheHardwareSoftwareConfigurationAndFirmware()
        {
            // The authorized helper has already used one start to register the phone, and this is
            // a second start that is still signed in.
            var reader = AuthorizedForOneInReach();

            string shown = phone.Run(Inspected("tap Close"));

            string report = Before(shown, "tap Close");
            report = report.Substring(report.LastIndexOf("=== Inspection Report ===", StringComparison.Ordinal));
            Assert.DoesNotContain("You are not authorized", report);
            // Each label must appear in the report: the section headings, their rows, and the
            // offered actions.
            foreach (var section in new[] { "Hardware", "- HF |", "- LF |", "Software", "- Detailed Configuration",
                "Configuration", "- Reader Admin |", "- Mobile Admin |", "Firmware", "- Loaded Release is R8.6.0.4", "- Available Release is R8.0.2 Final",
                "(Apply Template)", "(Change Reader Name)", "(Share with Support)" })
                Assert.Contains(section, report);
            Assert.False(reader.IsConnected);
        }

        [Fact]
        public void DetailInspectionListsTheReadersSettingsAndOpensOnesEditorWithTheReadersValues()
        {
            AuthorizedForOneInReach();

            string shown = phone.Run(Inspected("tap Detailed Configuration", "until Audio & Visual", "tap Bluetooth Modes, Ranges & Power"));

            // The list is cut out between the tap that opens it and the tap that opens an editor,
            // taken from its last heading.
            string list = Before(After(shown, "tap Detailed Configuration"), "tap Bluetooth Modes, Ranges & Power");
            list = list.Substring(list.LastIndexOf("=== < Detailed Configuration ===", StringComparison.Ordinal));
            Assert.DoesNotContain("Reading the configuration failed.", list);
            foreach (var row in new[] { "- ISO14443A UID Output Format", "- Bluetooth Modes, Ranges & Power", "- Audio & Visual", "- Optional Settings" })
                Assert.Contains(row, list);
            // The editor shows the opening modes and ranges of the reader's scan response (reader.json).
            string editor = After(shown, "tap Bluetooth Modes, Ranges & Power");
            Assert.Contains("=== < Bluetooth Modes, Ranges & Power ===", editor);
            Assert.Contains("- Allow Tap [on]", editor);
            Assert.Contains("- Allow Seamless Access [off]", editor);
            // A range value shows on its own lines below its label and the (-) button.
            Assert.Contains("Tap range\n  (-)\n  -72", editor);
        }

        [Fact]
        public void TheFirmwareVersionsPageListsTheVersionsLoadedOnTheReader()
        {
            AuthorizedForOneInReach();

            string shown = phone.Run(Inspected("tap Loaded Release is R8.6.0.4"));

            // The page opens from the Loaded Release row of the inspection report.
            string versions = After(shown, "tap Loaded Release is R8.6.0.4");
            Assert.Contains("=== < Firmware Versions ===", versions);
            // Core 017D, SAM 018B and the BLE module 0216 of reader.json.
            Assert.Contains("- Router | 1.125", versions);
            Assert.Contains("- Sam | 1.139", versions);
            Assert.Contains("- Bluetooth Smart | 2.22", versions);
        }

        [Fact]
        public void RenamingTheReaderWritesItsNewNameWhichTheNextScanShows()
        {
            var reader = AuthorizedForOneInReach();

            // The rename is followed by two Closes and a rescan that waits for the new name.
            string shown = phone.Run(Inspected("tap Change Reader Name", "type readerNameEntry LobbyEast", "tap Update",
                "until The reader's name was changed.", "tap Close", "tap Close", "until LobbyEast |"));

            // Only letters and digits are sent: the reader's present name (with its hyphen) is not.
            Assert.Contains("[readerNameEntry: SimReader-5A01]\n  (Update, disabled)", Before(shown, "type readerNameEntry LobbyEast"));
            // The simulated reader must hold the new name, and the last scan, after the final
            // Close, must list it with the reader's address.
            Assert.Contains("The reader's name was changed.", After(shown, "tap Update"));
            Assert.Equal("LobbyEast", reader.Name);
            Assert.Contains("- LobbyEast | " + reader.Address, After(shown, "tap Close"));
        }
    }
}
