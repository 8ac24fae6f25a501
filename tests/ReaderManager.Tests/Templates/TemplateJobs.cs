/*
 * Drives the template screens through scripted runs of the app, then checks both the text each run
 * prints and the JSON tree kept by the backend server running in this process. xUnit builds a new
 * instance for each test, so every test gets its own server on a free port, two seeded accounts
 * and a fresh phone run. The server's URL goes into the environment variable the app reads, and
 * Dispose clears it again. The shared step arrays are appended after SignedIn's sign-in and "tap
 * Templates" steps, so each script starts on the template list. Assertions slice the printed
 * output with After on a step's text and read stored nodes under templates/, categories/ and
 * sharedTemplates/, keyed by the computed user id.
 */
using System;
using System.Linq;
using Backend;
using Newtonsoft.Json.Linq;
using QuaroFen.ArtemisManager.Forms;
using Xunit;
using static ReaderManager.Tests.ReaderBench;

namespace ReaderManager.Tests.Templates
{
    /// <summary>
    /// The template jobs, each from the app's start on the phone stand-in with typed lines, against
    /// the backend stand-in in this process (templates kept in its Firebase tree).
    /// </summary>
    [Collection("phone")]
    public sealed class TemplateJobs : IDisposable
    {
        const string Tech = "tech@example.com";
        const string Colleague = "colleague@example.com";
        /// <summary>
        /// Both seeded accounts use this one password, and the second-start scripts type it back
        /// in.
        /// </summary>
        const string Password = "Secret#123";

        readonly BackendServer backend;
        readonly AppStart phone = new AppStart();

        public TemplateJobs()
        {
            // The port is chosen before Start so the same number can go into both the server and
            // the URL variable below.
            int port = Account.AccountPhone.FreePort();
            backend = new BackendServer(port, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets")).Start();
            // This must be set before any Run, so the app reaches this instance's server rather
            // than whatever the variable held before.
            Environment.SetEnvironmentVariable(BackEndConfiguration.BackEndUrlVariable, "http://localhost:" + port + "/");
            // Both accounts exist before any script runs, so the share test can find the colleague
            // by e-mail and the shared row can show "Terry Tech".
            backend.Store.AddUser(Tech, Password, "Terry", "Tech", true);
            backend.Store.AddUser(Colleague, Password, "Cole", "League", true);
        }

        public void Dispose()
        {
            phone.Dispose();
            // The phone is disposed before the server stops.
            backend.Stop();
            // Clearing the variable leaves the next test's constructor to set its own port.
            Environment.SetEnvironmentVariable(BackEndConfiguration.BackEndUrlVariable, null);
        }

        /// <summary>
        /// Puts "tap Templates" between AppStart's sign-in steps and the given steps. For example,
        /// SignedIn(Tech, "tap Add") yields the sign-in steps, then "tap Templates", then "tap
        /// Add".
        /// </summary>
        static string[] SignedIn(string email, params string[] then) =>
            AppStart.SigningIn(email, Password, new[] { "tap Templates" }.Concat(then).ToArray());

        /// <summary>
        /// Derives the same id the app uses as the key for a user's nodes, so the tests read
        /// exactly that user's templates.
        /// </summary>
        string UserId(string email) => QuaroFen.ArtemisManager.Portable.Models.UserInfo.ComputeFirebaseUserId(new QuaroFen.ArtemisManager.Portable.Models.Email(email));

        /// <summary>
        /// A missing node, or a value that is not an object, becomes an empty JObject. Properties()
        /// then yields nothing instead of throwing, which lets the delete test assert Empty.
        /// </summary>
        JObject Node(string path) => backend.Store.Database.Get(path) as JObject ?? new JObject();

        /// <summary>Builds "Lobby" for an SE Express with the Seos and CSN profile, with a red idle LED, under a new category "Doors".</summary>
        static readonly string[] BuildLobby =
        {
            "tap Add",
            "tap Reader Type", "tap SE Express",
            "tap Soft Charging Profile", "tap Seos and CSN",
            "tap OK",
            "tap Audio & Visual", "tap Idle LED Color", "tap Red [off]", "tap Done", "tap Done",
            "tap Save",
            "type templateNameEntry Lobby",
            "tap Category", "tap Add Category", "type categoryNameEntry Doors", "tap Save", "tap Close", "tap Doors",
            "tap Save",
        };

        [Fact]
        public void ANewTemplateTakesAReaderTypeItsSoftChargingProfileAndOpensItsSettings()
        {
            string shown = phone.Run(SignedIn(Tech, "tap Add", "tap Reader Type", "tap SE Express", "tap Soft Charging Profile", "tap Seos and CSN", "tap OK"));

            // The reader type brings its own profiles, the first one chosen.
            string reader = After(shown, "tap SE Express");
            Assert.Contains("- Reader Type | SE Express", reader);
            Assert.Contains("- Soft Charging Profile | Seos only", reader);
            Assert.Contains("- Soft Charging Profile | Seos and CSN", After(shown, "tap Seos and CSN"));
            string build = After(shown, "tap OK");
            Assert.Contains("=== New Template ===", build);
            Assert.Contains("- Optional Settings", build);
        }

        [Fact]
        public void ATemplateIsSavedUnderANewCategoryAndListedThere()
        {
            string shown = phone.Run(SignedIn(Tech, BuildLobby.Concat(new[] { "until - Lobby" }).ToArray()));

            var templates = Node("templates/" + UserId(Tech));
            // Single() also asserts that exactly one template was stored; its key is generated, so
            // it is read by position rather than by name.
            var lobby = (JObject)templates.Properties().Single().Value;
            Assert.Equal("Lobby", (string)lobby["title"]);
            Assert.Equal("Doors", (string)lobby["categories"][0]["name"]);
            // Exactly one category node confirms the new "Doors" category was stored once.
            Assert.Single(Node("categories/" + UserId(Tech)).Properties());
            string list = After(shown, "tap Save");
            Assert.Contains("# Doors", list);
            Assert.Contains("- Lobby", list);
        }

        [Fact]
        public void ASavedTemplateIsFoundBySearchAndOpens()
        {
            phone.Run(SignedIn(Tech, BuildLobby));
            // DeepClone gives an independent copy, so retitling it leaves the stored Lobby
            // unchanged.
            var lobby = Node("templates/" + UserId(Tech)).Properties().Single().Value.DeepClone();
            lobby["title"] = "Garage";
            // Garage is written straight into the store under a fixed key, without going through
            // the app, so the list holds two templates to search between.
            backend.Store.Database.Set("templates/" + UserId(Tech) + "/garage", lobby);

            // The next start: the privacy policy was agreed to on the first; it signs in by itself
            // with the remembered credentials, or with these.
            string shown = phone.Run(SignedIn(Tech, "type templateSearchBar Lob", "tap Search", "tap Lobby").Skip(1).ToArray());

            string before = After(shown, "tap Templates");
            // Garage is listed before the search, so its absence afterwards comes from the filter
            // and not from a missing template.
            Assert.Contains("- Garage", before);
            string search = After(shown, "tap Search");
            // The search output is cut at the next step, so the Lobby and Garage checks cover only
            // the results and not the page opened afterwards.
            search = search.Substring(0, search.IndexOf("> tap Lobby", StringComparison.Ordinal));
            Assert.Contains("- Lobby", search);
            Assert.DoesNotContain("- Garage", search);
            string opened = After(shown, "tap Lobby");
            Assert.Contains("=== < Lobby ===", opened);
            Assert.Contains("Idle LED Color", opened);
        }

        static readonly string[] ShareLobby =
        {
            "tap Lobby", "tap Share", "tap Add Technician", "type technicianEmailEntry " + Colleague, "tap Add", "tap Cole League", "tap Share",
        };

        [Fact]
        public void ATemplateIsSharedWithATechnicianAddedByEMail()
        {
            // The colleague signs in once on its own app instance before the tech shares anything.
            using (var colleague = new AppStart())
                colleague.Run(SignedIn(Colleague));

            string shown = phone.Run(SignedIn(Tech, BuildLobby.Concat(ShareLobby).ToArray()));

            Assert.Contains("Cole League", After(shown, "tap Add"));
            // The share is stored under the colleague's id and holds a copy of the template plus
            // the sharer's details.
            var shared = (JObject)Node("sharedTemplates/" + UserId(Colleague)).Properties().Single().Value;
            Assert.Equal("Lobby", (string)shared["template"]["title"]);
            Assert.Equal(Tech, (string)shared["sharedBy"]["email"]);
        }

        [Fact]
        public void ASharedTemplateIsSeenOnHomeAndAcceptedIntoOnesOwn()
        {
            using (var colleague = new AppStart())
            {
                colleague.Run(SignedIn(Colleague));
                phone.Run(SignedIn(Tech, BuildLobby.Concat(ShareLobby).ToArray()));

                // The next start signs in by itself with the remembered credentials, or with these.
                string shown = colleague.Run("type emailEntry " + Colleague, "type passwordEntry " + Password, "tap Sign In", "tap Lobby", "tap Accept Template");

                // The shared row pairs the template title with the sharer's first and last names
                // as they were seeded in the constructor.
                Assert.Contains("- Lobby | Terry Tech", shown);
                var own = (JObject)Node("templates/" + UserId(Colleague)).Properties().Single().Value;
                // Accepting copies the shared template into the colleague's own templates node.
                Assert.Equal("Lobby", (string)own["title"]);
            }
        }

        /// <summary>Saves the template being built as "Lobby" under a new category "Doors".</summary>
        internal static readonly string[] SaveUnderDoors =
        {
            "tap Save",
            "type templateNameEntry Lobby",
            "tap Category", "tap Add Category", "type categoryNameEntry Doors", "tap Save", "tap Close", "tap Doors",
            "tap Save",
        };

        /// <summary>
        /// Each editor the new template offers: the row opened, the rows tapped in it (separated by
        /// '|'), and the configuration item and value the saved template holds then.
        /// </summary>
        [Theory]
        [InlineData("ISO14443A UID Output Format", "32-BIT LSB [off]", "91c8fecd-a326-43ef-bb5e-ab2a85a92605", "raw", "010000")]
        [InlineData("Bluetooth Modes, Ranges & Power", "Allow Twist and Go [off]", "d10f178c-bdd1-4f71-8ad0-a0daca83cde5", "isTwistAndGoEnabled", "True")]
        [InlineData("Communication Protocol", "Enabled [off]|Select Address..|0A", "01392c42-4ad8-4023-97e5-74876c31de98", "rawOSDP", "0A010202010101000000B4")]
        [InlineData("Idle LED Color", "Red [off]", "d23e3d51-9ab5-4e41-87b3-a4eea83615fd", "color", "1")]
        [InlineData("Credential Read LED Color", "Beep [on]", "86f85823-c7c0-4f47-ae27-ebe091dce1dd", "rawEndReport", "00")]
        [InlineData("Intelligent Power Management", "Enabled [off]", "8bb5d8cc-bdaf-41c9-abcd-cb84d0f177d6", "isEnabled", "True")]
        [InlineData("Velocity checking", "Enabled [off]", "0f193ce9-c7cd-41f0-8a2a-a0ee0ff54cd9", "isEnabled", "True")]
        [InlineData("Metal Tuning", "Enabled [off]", "98ae40fc-f33b-455c-9e00-647ad799f846", "isEnabled", "True")]
        public void EachEditorsChangedValueGoesIntoTheTemplate(string editor, string taps, string itemId, string property, string value)
        {
            // "tap Add" then "tap OK" keeps the first reader type and profile offered. For the
            // "Communication Protocol" row, the taps become: tap Communication Protocol, tap
            // Enabled [off], tap Select Address.., tap 0A, then tap Done.
            var edit = new[] { "tap Add", "tap OK", "tap " + editor }.Concat(taps.Split('|').Select(t => "tap " + t)).Concat(new[] { "tap Done" });
            phone.Run(SignedIn(Tech, edit.Concat(SaveUnderDoors).ToArray()));

            var lobby = (JObject)Node("templates/" + UserId(Tech)).Properties().Single().Value;
            // An editor listed in two sections is saved once from each; both are the same item.
            var items = ((JArray)lobby["configItems"]).ToList();
            // Distinct collapses the per-section copies, so the assertion holds only if every
            // saved item carries the expected id.
            Assert.Equal(new[] { itemId }, items.Select(i => (string)i["id"]).Distinct());
            // The value is compared as JToken text, so a stored boolean reads "True".
            Assert.Equal(value, items[0]["properties"][property].ToString());
        }

        [Fact]
        public void ADeletedTemplateLeavesTheListAndTheBackend()
        {
            // The template is opened from the list, deleted, and the confirmation is answered with
            // Ok.
            string shown = phone.Run(SignedIn(Tech, BuildLobby.Concat(new[] { "tap Lobby", "tap Delete Template", "tap Ok" }).ToArray()));

            // Because Node falls back to an empty object, this passes whether the user's node was
            // removed or left with no children.
            Assert.Empty(Node("templates/" + UserId(Tech)).Properties());
            Assert.DoesNotContain("- Lobby", After(shown, "tap Ok"));
        }
    }
}
