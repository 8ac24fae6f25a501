/*
 * Runs configuration-template jobs end to end. Each test authorises a simulated reader in reach,
 * may seed a template in the backend's database, and scripts the phone through the inspection and
 * template pages. It then checks the screens, the template the app saved, or the configuration
 * items the simulated reader holds. Templates are stored per user under a path built from the
 * technician's email, so seeding and reading back both use UserId.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ReaderManager.Tests.Configuration
{
    /// <summary>
    /// The configuration jobs on a reader (templates), each from the app's start on the
    /// phone stand-in with typed lines, against the backend stand-in in this process and a simulated
    /// reader in the phone's reach.
    /// </summary>
    [Collection("phone")]
    public sealed class ConfigurationJobs : ReaderBench
    {
        /// <summary>
        /// The item id under which BLE settings sit in a template's configItems.
        /// </summary>
        const string BleOperationalSettingsId = "d10f178c-bdd1-4f71-8ad0-a0daca83cde5";
        /// <summary>
        /// The reader item that a refused metal-tuning template must leave unset.
        /// </summary>
        const string MetalTuningOid = "030107030F";

        /// <summary>The BLE settings of the template "Lobby": seamless access allowed.</summary>
        static readonly object LobbyBleSettings = new
        {
            uuidBase = "000002", isTapInEnabled = true, isTwistAndGoEnabled = true, isSeamlessAccessEnabled = true,
            tapInRangeValue = "B8", twistAndGoRangeValue = "AC", seamlessAccessRangeValue = "A0", transmitPowerValue = "FC",
            isAppSpecificRangeEnabled = false, appSpecificRange = "9C", androidEnhancedTapRangeValue = "D3",
            iOSForegroundEnhancedTapRangeValue = "E2", iOSBackgroundEnhancedTapRangeValue = "E2", isEnhancedTapInEnabled = false,
        };

        /// <summary>
        /// Computed with the app's own model code from Tech's email, so seeded and read paths match
        /// the signed-in user.
        /// </summary>
        string UserId => QuaroFen.ArtemisManager.Portable.Models.UserInfo.ComputeFirebaseUserId(new QuaroFen.ArtemisManager.Portable.Models.Email(Tech));

        /// <summary>A template of the technician's in the category "Doors", as the template pages save them.</summary>
        void SavedTemplate(string title, string itemId, object properties)
        {
            // The category is stored alongside, so the template's category entry points at an
            // existing one.
            backend.Store.Database.Set("categories/" + UserId + "/doors", JObject.FromObject(new { id = "doors", name = "Doors" }));
            // The key is the lower-cased title; for example, "Lobby" is stored under
            // templates/<user>/lobby.
            backend.Store.Database.Set("templates/" + UserId + "/" + title.ToLowerInvariant(), JObject.FromObject(new
            {
                title,
                version = 1,
                categories = new[] { new { id = "doors", name = "Doors" } },
                configItems = new[] { new { id = itemId, description = title, properties } },
            }));
        }

        [Fact]
        public void AnAppliedTemplateIsWrittenToTheReaderAndShownOnReinspection()
        {
            AuthorizedForOneInReach();
            SavedTemplate("Lobby", BleOperationalSettingsId, LobbyBleSettings);

            // After applying, back and Refresh inspect the reader again, so the last page shows
            // what the reader now reports.
            string shown = phone.Run(Inspected("tap Apply Template", "until - Lobby", "tap Lobby", "tap Apply", "until The template was applied", "tap Close", "back",
                "tap Refresh", "until Available Release", "tap Detailed Configuration", "until Audio & Visual", "tap Bluetooth Modes, Ranges & Power"));

            Assert.Contains("The template was applied to the reader.", After(shown, "tap Apply"));
            // Re-inspected, the reader reports the template's setting.
            Assert.Contains("Allow Seamless Access [on]", After(shown, "tap Bluetooth Modes, Ranges & Power"));
        }

        [Fact]
        public void ATemplateBuiltWithOsdpAndAUidFormatReopensWithTheFormatAndAppliesOsdp()
        {
            var sim = AuthorizedForOneInReach();
            // A template built from scratch in the app, with OSDP enabled and one UID format
            // switched on, then saved under Doors with the lines shared from TemplateJobs.
            string built = phone.Run(new[] { "tap Templates", "tap Add", "tap OK", "tap Communication Protocol", "tap Enabled [off]", "tap Done",
                "tap ISO14443A UID Output Format", "tap 26-BIT with Facility Code 1 [off]", "tap Done" }
                .Concat(Templates.TemplateJobs.SaveUnderDoors).Concat(new[] { "tap Lobby", "tap ISO14443A UID Output Format" }).ToArray());

            // Reopening the saved template must show the format still switched on.
            Assert.Contains("26-BIT with Facility Code 1 [on]", After(built, "tap ISO14443A UID Output Format"));

            phone.Run(Inspected("tap Apply Template", "until - Lobby", "tap Lobby", "tap Apply", "until The template was applied"));

            // The OSDP branch's idle LED and the external UART item, not the Wiegand ones.
            Assert.Equal("0508", QuaroFen.Util.ByteArrayToHexString(sim.GetConfigurationItem("030107010A")));
            Assert.Equal("000025800101", QuaroFen.Util.ByteArrayToHexString(sim.GetConfigurationItem("030107014C")));
        }

        [Fact]
        public void AReadersConfigurationWithAnEditedValueIsSavedAsATemplate()
        {
            AuthorizedForOneInReach();

            // Seamless access goes from off to on before saving, so the saved item must carry the
            // edited value.
            phone.Run(Inspected("tap Detailed Configuration", "until Audio & Visual", "tap Bluetooth Modes, Ranges & Power", "tap Allow Seamless Access [off]", "tap Done",
                "tap Save Template", "type templateNameEntry Front Door", "tap Category", "tap Add Category", "type categoryNameEntry Doors", "tap Save",
                "until Category saved", "tap Close", "tap Doors", "tap Save", "until Your template has been saved"));

            // Single() requires exactly one template for the user: the one just saved.
            var saved = (JObject)((JObject)backend.Store.Database.Get("templates/" + UserId)).Properties().Single().Value;
            Assert.Equal("Front Door", (string)saved["title"]);
            Assert.Equal("Doors", (string)saved["categories"][0]["name"]);
            // Of all the saved items, only the BLE one is checked.
            var edited = saved["configItems"].Single(item => (string)item["id"] == BleOperationalSettingsId);
            Assert.True((bool)edited["properties"]["isSeamlessAccessEnabled"]);
        }

        [Fact]
        public void AReadersBeepEditedUnderAudioAndVisualIsSavedAsATemplate()
        {
            AuthorizedForOneInReach();

            // Beep is switched off on the read LED colour page, and Done twice leads back before
            // saving.
            phone.Run(Inspected("tap Detailed Configuration", "until Audio & Visual", "tap Audio & Visual", "tap Credential Read LED Color", "tap Beep [on]", "tap Done", "tap Done",
                "tap Save Template", "type templateNameEntry Front Door", "tap Category", "tap Add Category", "type categoryNameEntry Doors", "tap Save",
                "until Category saved", "tap Close", "tap Doors", "tap Save", "until Your template has been saved"));

            var saved = (JObject)((JObject)backend.Store.Database.Get("templates/" + UserId)).Properties().Single().Value;
            var edited = saved["configItems"].Single(item => (string)item["id"] == "86f85823-c7c0-4f47-ae27-ebe091dce1dd");
            // The edit shows up in the stored rawEndReport, compared as text.
            Assert.Equal("00", edited["properties"]["rawEndReport"].ToString());
        }

        [Fact]
        public void ATemplateSettingTheReadersBoardDoesNotTakeIsRefusedAndNothingIsWritten()
        {
            // Board revision _5 is set on the simulated reader before the phone sees it, so the
            // template's metal tuning does not suit that board.
            var sim = AuthorizedForOneInReach(settings => settings["core"]["boardRev"] = "_5");
            SavedTemplate("Metal", "98ae40fc-f33b-455c-9e00-647ad799f846", new { IsEnabled = true, MetalOptionInput = 1 });

            string shown = phone.Run(Inspected("tap Apply Template", "until - Metal", "tap Metal", "tap Apply", "until does not take the metal tuning"));

            Assert.Contains("does not take the metal tuning setting", After(shown, "tap Apply"));
            // The refusal comes before any write, so the metal-tuning item stays absent on the
            // reader.
            Assert.Null(sim.GetConfigurationItem(MetalTuningOid));
        }
    }
}
