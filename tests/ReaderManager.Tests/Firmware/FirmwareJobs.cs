using Newtonsoft.Json.Linq;
using Reader;
using Xunit;

namespace ReaderManager.Tests.Firmware
{
    /// <summary>
    /// The firmware jobs, each from the app's start on the phone stand-in with typed lines, signed
    /// in against the backend stand-in in this process (which serves the release nodes and the
    /// firmware assets), with a simulated reader (stubs/Reader) in the phone's Bluetooth reach.
    /// </summary>
    [Collection("phone")]
    public sealed class FirmwareJobs : ReaderBench
    {
        /// <summary>
        /// A reader of board Rev5 with the SAM and core of release R8.5.0.9, which cannot be
        /// configured without an upgrade, and the technician authorized for it.
        /// </summary>
        SimulatedReader AuthorizedForAnOutdatedReader(bool cardApiFlags = true) => AuthorizedForOneInReach(settings =>
        {
            settings["core"]["boardRev"] = "Rev5";
            settings["core"]["boardType"] = "PAC";
            settings["sam"]["version"] = "0186";
            settings["core"]["version"] = "0177";
            settings["modules"][0]["cpuType"] = "NRF51";
            // The card API flags, which the assemblies upgrade reads.
            if (cardApiFlags)
                ((JArray)settings["configurationItems"]).Add(new JObject { ["oid"] = "0301070127", ["value"] = "0000" });
        });

        [Fact]
        public void AnUpgradeOfferedOnInspectionRunsAndTheNewVersionsShowOnReinspection()
        {
            AuthorizedForAnOutdatedReader();

            string shown = phone.Run(Inspecting("until Button_Upgrade_Firmware", "tap FirmwareUpgradeButton", "until Warning", "tap OK", "until All Done", "until All Done", "tap Close",
                "until Loaded Release is R8.7.0.10", "tap Loaded Release is R8.7.0.10"));

            Assert.Contains("There is a mandatory firmware upgrade available", shown);
            Assert.Contains("All Done", After(shown, "tap FirmwareUpgradeButton"));
            // Re-inspected: the SAM and the BLE module report the release's versions.
            string versions = After(shown, "tap Loaded Release is R8.7.0.10");
            Assert.Contains("- Sam | 1.160", versions);
            Assert.Contains("- Bluetooth Smart | 8.2", versions);
        }

        [Fact]
        public void AnUpgradeRunsOnAReaderWithoutCardApiFlags()
        {
            AuthorizedForAnOutdatedReader(cardApiFlags: false);

            string shown = phone.Run(Inspecting("until Button_Upgrade_Firmware", "tap FirmwareUpgradeButton", "until Warning", "tap OK", "until All Done", "until All Done", "tap Close"));

            Assert.Contains("All Done", After(shown, "tap FirmwareUpgradeButton"));
        }

        [Fact]
        public void AnUpgradeCutOffByALostLinkCarriesOnOnceTheReaderIsBack()
        {
            var reader = AuthorizedForAnOutdatedReader();
            var peripheral = (ReaderPeripheral)Android.StandIn.SimulatedPeripherals.Find(reader.Address);
            // The link breaks once, while the reader's bootloader takes the new image: once the
            // reader has restarted in its bootloader and the phone has connected back.
            var cut = System.Threading.Tasks.Task.Run(() =>
            {
                while (!reader.InBootloader)
                    System.Threading.Thread.Sleep(10);
                while (reader.IsConnected)
                    System.Threading.Thread.Sleep(10);
                while (!reader.IsConnected)
                    System.Threading.Thread.Sleep(10);
                System.Threading.Thread.Sleep(50);
                peripheral.DropLink();
            });

            string shown = phone.Run(Inspecting("until Button_Upgrade_Firmware", "tap FirmwareUpgradeButton", "until Warning", "tap OK", "until All Done", "until All Done", "tap Close",
                "until Loaded Release is R8.7.0.10"));

            Assert.True(cut.IsCompleted);
            Assert.Contains("All Done", After(shown, "tap FirmwareUpgradeButton"));
            Assert.Contains("Loaded Release is R8.7.0.10", After(shown, "tap Close"));
        }
    }
}
