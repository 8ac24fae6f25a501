/*
 * Calls three private steps of ConfigCardProgrammer through reflection and checks their results.
 * Each call runs on a fresh programmer built with a null argument, which is disposed as soon as
 * the call returns. The steps checked are the byte layout of the key-feature command, the credit
 * count over a mixed item list, and the conversion of key items into configuration items. In that
 * conversion, only the key with the ICLASS_BOOK0_PAGE1_KC identifier adds a reference item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaroFen.Smartcard.Reader.Artemis.Configuration;
using QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer;
using Xunit;
using ConfigCardCommand = QuaroFen.UniversalEncoder.Stubs.ConfigCardProgrammer.CardType;

namespace QuaroFen.Tests.UniversalEncoder
{
    public class ConfigCardProgrammerTests
    {
        // These steps are private and need no SAM: they are reached the way PersonalizeMedia calls them.
        private static object Call(string method, params object[] args)
        {
            using (var programmer = new ConfigCardProgrammer(null))
            {
                // If the name is wrong, GetMethod returns null and Invoke then fails with
                // NullReferenceException. An exception thrown inside the step reaches the test
                // wrapped in TargetInvocationException, because this helper does not unwrap it.
                return typeof(ConfigCardProgrammer)
                    .GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(programmer, args);
            }
        }

        [Fact]
        public void KeyFeatureCommandCountsTheKeysAndPrefixesEachOid()
        {
            var keys = new List<KeyConfigurationItem> { new KeyConfigurationItem("2B06"), new KeyConfigurationItem("0A0B0C") };

            var command = (byte[])Call("ConfigItemsToByteArray", keys);

            // The expected bytes are the command byte, a key count of 02, then each OID as a
            // length byte and its bytes. So "2B06" becomes 02 2B06 and "0A0B0C" becomes 03 0A0B0C.
            Assert.Equal(((byte)ConfigCardCommand.ENABLE_DISABLE_SECRET_KEYS_FEATURES).ToString("X2") + "02" + "022B06" + "030A0B0C",
                string.Concat(command.Select(b => b.ToString("X2"))));
        }

        [Fact]
        public void CreditsCountTheValueBytesOfPlainItemsButNotOfKeys()
        {
            var items = new List<ConfigurationItem>
            {
                new ConfigurationItem("01", "0A0B0C"),
                new KeyConfigurationItem("02", "0A0B", KeyIdentifier.SO_ENCRYPTION_KEY),
                new ConfigurationItem("03", "FF"),
            };

            // The three value bytes of item 01 plus the one byte of item 03 give 4. The two value
            // bytes of the key item add nothing.
            Assert.Equal(4, (int)Call("GetCredentialsForConfigurationItems", items));
        }

        [Fact]
        public void KeysWithAReferenceSlotAddTheirReferenceToTheConfigurationItems()
        {
            var parameters = new ConfigCardParameters
            {
                KeyConfigurationItems = new List<KeyConfigurationItem>
                {
                    new KeyConfigurationItem("2B0601", KeyIdentifier.ICLASS_BOOK0_PAGE1_KC),
                    new KeyConfigurationItem("2B0602", KeyIdentifier.SO_SIGNING_KEY),
                },
            };

            // The step changes parameters in place and returns nothing, so the assertions read
            // ConfigurationItems afterwards.
            Call("ConvertKeyConfigurationItemsToConfigurationItems", parameters);

            // Assert.Single fails if the SO_SIGNING_KEY item had also produced a reference. The
            // one item must be a KeyReferenceConfigurationItem whose Value is the OID of the key
            // that has a reference slot.
            var reference = Assert.IsType<KeyReferenceConfigurationItem>(Assert.Single(parameters.ConfigurationItems));
            Assert.Equal("010B", reference.Oid);
            Assert.Equal("2B0601", reference.Value);
        }
    }
}
