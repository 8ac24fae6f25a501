/*
 * Exercises the static configuration compatibility manager, which keeps a list of handlers and
 * rewrites a list of configuration items for a target release. Process takes the list by ref, puts
 * each matching handler's results in place of the matched item, and returns true only when
 * something changed. KeepOldEntries decides whether a replaced entry stays next to its successor.
 * Handlers are registered through LoadDefaultCompatibility, AddHandler and RemoveHandler, and the
 * constructor reloads the defaults and turns KeepOldEntries off before each test. A private
 * handler that removes its entries covers the drop path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility;
using Xunit;

namespace QuaroFen.Tests.ArtemisConfiguration
{
    /// <summary>
    /// xUnit runs tests that share this collection name one after another, so they never race on
    /// the manager's static handler list and flags.
    /// </summary>
    [Collection("ConfigCompatibilityManager")]
    public class CompatibilityTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test; without
        /// resetting KeepOldEntries here, the test that turns it on would change the entry counts
        /// seen by later tests.
        /// </summary>
        public CompatibilityTests()
        {
            ConfigCompatibilityManager.LoadDefaultCompatibility();
            ConfigCompatibilityManager.KeepOldEntries = false;
        }

        [Fact]
        public void TheDefaultHandlersAreFoundByNamespace()
        {
            // Compares type names only, so the check holds whatever assembly the handlers were
            // loaded from.
            List<string> names = ConfigCompatibilityManager.CompatibilityHandlers.Select(h => h.GetType().Name).ToList();

            Assert.Contains("KeypadConfigCompatibility", names);
            Assert.Contains("AntiPassBackConfigCompatibility", names);
            Assert.Contains("AutonomousModePollingCompatibility", names);
            Assert.Contains("ClockAndDataCompatibility", names);
            Assert.Contains("CsnConfigCompatibility", names);
        }

        [Fact]
        public void EntriesAreRewrittenForTheTargetRelease()
        {
            List<ConfigurationItem> entries = new List<ConfigurationItem>
            {
                new ConfigurationItem(MobileIdConfigurator.OID_C4_TEST_APB_STATUS, "0000001E11", "apb"),
                new ConfigurationItem(MobileIdConfigurator.OID_AUTONOMOUS_MODE_GENERAL_POLLING, "010203", "poll"),
                new ConfigurationItem("0301070113", "AA", "untouched"),
            };

            // The asserts read the list afterwards by index, so each handler's result must take
            // the place of the matched item in its original position.
            bool changed = ConfigCompatibilityManager.Process(ref entries, Release.R8_3);

            Assert.True(changed);
            Assert.Equal(3, entries.Count);
            Assert.Equal(MobileIdConfigurator.OID_APB_CONFIGURATION, entries[0].Oid);
            // The APB status entry moves to the APB configuration OID and its last byte becomes
            // 03, so "0000001E11" ends up as "0000001E03"; the third OID has no handler and keeps
            // "AA".
            Assert.Equal("0000001E03", entries[0].Value);
            Assert.Equal(MobileIdConfigurator.OID_AUTONOMOUS_MODE_MULTI_APP_POLLING, entries[1].Oid);
            // The general polling value moves to the multi-app OID with four zero bytes appended,
            // so "010203" becomes "01020300000000".
            Assert.Equal("01020300000000", entries[1].Value);
            Assert.Equal("AA", entries[2].Value);
        }

        [Fact]
        public void AnApbStatusOfOnlyThePeriodBytesGetsTheEnableByte()
        {
            // A value holding only the four leading bytes is extended rather than refused, giving
            // the same "0000001E03" as the five-byte value does.
            List<ConfigurationItem> entries = new List<ConfigurationItem>
            {
                new ConfigurationItem(MobileIdConfigurator.OID_C4_TEST_APB_STATUS, "0000001E", "apb"),
            };

            Assert.True(ConfigCompatibilityManager.Process(ref entries, Release.R8_3));
            Assert.Equal(MobileIdConfigurator.OID_APB_CONFIGURATION, entries[0].Oid);
            Assert.Equal("0000001E03", entries[0].Value);
        }

        [Fact]
        public void HandlersForALaterReleaseLeaveOlderReleasesAlone()
        {
            List<ConfigurationItem> entries = new List<ConfigurationItem>
            {
                new ConfigurationItem(MobileIdConfigurator.OID_READER_ASK_CLOCK_DATA, "0203"),
                new ConfigurationItem(MobileIdConfigurator.OID_C4_TEST_CSN_STATUS, "01"),
            };

            // With target R3 neither handler applies, so Process reports no change and leaves the
            // list as it was.
            Assert.False(ConfigCompatibilityManager.Process(ref entries, Release.R3));
            Assert.Equal("0203", entries[0].Value);

            // The same list run again for R8_3 is rewritten: the clock-and-data value "0203" gets
            // a trailing 01 under its new OID, and the CSN status "01" becomes "0100" under
            // OID_CHUID_FASCN_VALIDATION.
            Assert.True(ConfigCompatibilityManager.Process(ref entries, Release.R8_3));
            Assert.Equal(MobileIdConfigurator.OID_WIEGAND_ASK_CLOCK_DATA, entries[0].Oid);
            Assert.Equal("020301", entries[0].Value);
            Assert.Equal(MobileIdConfigurator.OID_CHUID_FASCN_VALIDATION, entries[1].Oid);
            Assert.Equal("0100", entries[1].Value);
        }

        [Fact]
        public void KeptOldEntriesAreMarkedDeprecated()
        {
            // This is set only for this test; the constructor turns it off again before the next
            // one.
            ConfigCompatibilityManager.KeepOldEntries = true;
            List<ConfigurationItem> entries = new List<ConfigurationItem>
            {
                new ConfigurationItem(MobileIdConfigurator.OID_AUTONOMOUS_MODE_GENERAL_POLLING, "01", "poll"),
            };

            // With old entries kept, the original entry stays first, its description upper-cased
            // and marked as a deprecated V1 version. The rewritten entry is inserted right after
            // it, so the list grows from one entry to two.
            ConfigCompatibilityManager.Process(ref entries, Release.R8);

            Assert.Equal(2, entries.Count);
            Assert.Equal(MobileIdConfigurator.OID_AUTONOMOUS_MODE_GENERAL_POLLING, entries[0].Oid);
            Assert.Equal("POLL - V1 VERSION (DEPRECATED)", entries[0].Description);
            Assert.Equal(MobileIdConfigurator.OID_AUTONOMOUS_MODE_MULTI_APP_POLLING, entries[1].Oid);
        }

        [Theory]
        [InlineData("00000000040000000000", false)]
        [InlineData("00000000080000000001", true)]
        public void TheKeypadHandlerForcesMinimumBitsAndDecodingMode(string value, bool rewritten)
        {
            List<ConfigurationItem> entries = new List<ConfigurationItem>
            {
                new ConfigurationItem(MobileIdConfigurator.OID_KEYPAD_CONFIGURATION, value),
            };

            // In both cases the keypad entry ends as "00000000040000000000". Only when the input
            // differs (08 and 01 in place of 04 and 00) is a second entry added under the applied
            // OID, carrying those two bytes as "0801", and only then does Process return true.
            bool changed = ConfigCompatibilityManager.Process(ref entries, Release.R3);

            Assert.Equal(rewritten, changed);
            Assert.Equal("00000000040000000000", entries[0].Value);
            if (rewritten)
            {
                Assert.Equal(MobileIdConfigurator.OID_KEYPAD_CONFIGURATION_APPLIED, entries[1].Oid);
                Assert.Equal("0801", entries[1].Value);
            }
            else
                Assert.Single(entries);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnEntryDroppedByItsHandlerLeavesTheOthers(bool returnsNull)
        {
            // Both null and an empty list from the handler must count as removing the entry: the
            // dropped OID disappears, the other entry survives, and Process still reports a
            // change.
            ConfigCompatibilityManager.AddHandler(new DroppingHandler(returnsNull));
            List<ConfigurationItem> entries = new List<ConfigurationItem>
            {
                new ConfigurationItem(DroppingHandler.Oid, "AA", "dropped"),
                new ConfigurationItem("0301070113", "BB", "kept"),
            };

            Assert.True(ConfigCompatibilityManager.Process(ref entries, Release.R8));
            Assert.Equal("BB", Assert.Single(entries).Value);
        }

        [Fact]
        public void AnAssemblyWithAnUnloadableTypeDoesNotStopTheLoad()
        {
            // The base type's assembly is never saved, so the derived type cannot be loaded.
            string folder = Path.Combine(Path.GetTempPath(), "compat_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Assembly names are built from the fresh temp folder, so repeated runs in one process
            // do not clash.
            AssemblyBuilder missing = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Missing" + Path.GetFileName(folder)), AssemblyBuilderAccess.RunAndSave, folder);
            Type baseType = missing.DefineDynamicModule("Missing.dll", "Missing.dll").DefineType("MissingBase", TypeAttributes.Public).CreateType();
            AssemblyBuilder broken = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Broken" + Path.GetFileName(folder)), AssemblyBuilderAccess.RunAndSave, folder);
            broken.DefineDynamicModule("Broken.dll", "Broken.dll").DefineType("Unloadable", TypeAttributes.Public, baseType).CreateType();
            broken.Save("Broken.dll");
            // Loading Broken.dll puts into the app domain an assembly whose one type cannot be
            // loaded.
            Assembly.LoadFile(Path.Combine(folder, "Broken.dll"));

            // The handler search over loaded assemblies must get past that assembly and still
            // register the default handlers, such as the keypad one.
            ConfigCompatibilityManager.LoadDefaultCompatibility();

            Assert.Contains(ConfigCompatibilityManager.CompatibilityHandlers, h => h is KeypadConfigCompatibility);
        }

        [Fact]
        public void HandlersAreAddedOnceAndRemovedByDescription()
        {
            // The registered instance is kept so the later check can show that a different
            // instance removed it.
            IConfigCompatibility keypad = ConfigCompatibilityManager.CompatibilityHandlers.First(h => h is KeypadConfigCompatibility);

            // A second handler of the same kind is refused with a plain System.Exception;
            // Assert.Throws checks the exact type, so a derived exception type would fail here.
            Assert.Throws<System.Exception>(() => ConfigCompatibilityManager.AddHandler(new KeypadConfigCompatibility()));

            // A new, separate instance is passed, so removal cannot rest on reference equality
            // with the registered handler.
            ConfigCompatibilityManager.RemoveHandler(new KeypadConfigCompatibility());

            Assert.DoesNotContain(keypad, ConfigCompatibilityManager.CompatibilityHandlers);
            // After removal no handler matches the keypad OID for R8, so MatchEntry returns null.
            Assert.Null(ConfigCompatibilityManager.MatchEntry(MobileIdConfigurator.OID_KEYPAD_CONFIGURATION, Release.R8));
        }

        /// <summary>
        /// A handler that removes the entries of its OID, returning an empty list or null.
        /// </summary>
        private class DroppingHandler : BaseConfigCompatibility, IConfigCompatibility
        {
            public const string Oid = "0301070199";
            private readonly bool returnsNull;

            /// <summary>
            /// Sets the description and compatible OID fields inherited from
            /// BaseConfigCompatibility, both built from the OID constant.
            /// </summary>
            public DroppingHandler(bool returnsNull)
            {
                description = "Drops " + Oid;
                compatibleOid = Oid;
                this.returnsNull = returnsNull;
            }

            /// <summary>
            /// Matches on the OID alone, for any target release.
            /// </summary>
            public bool Matches(string OID, Release targetRelease)
            {
                return OID == Oid;
            }

            /// <summary>
            /// Both overloads, the one for ConfigurationItem lists and the one for
            /// SimpleConfigEntry lists, give the same result: null or an empty list, according to
            /// the flag.
            /// </summary>
            public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
            {
                return returnsNull ? null : new List<ConfigurationItem>();
            }

            public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
            {
                return returnsNull ? null : new List<SimpleConfigEntry>();
            }
        }
    }
}
