using System;
using System.Collections.Generic;
using QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    /// <summary>
    /// Rewrites the old APB status entry into the newer APB configuration entry for release R8_3
    /// and later.
    /// </summary>
    public class AntiPassBackConfigCompatibility : BaseConfigCompatibility, IConfigCompatibility
    {
        private const int EnableByteIndex = 4;

        public AntiPassBackConfigCompatibility()
        {
            this.compatibleOid = MobileIdConfigurator.OID_C4_TEST_APB_STATUS;
            this.compatibleRelease = Release.R8_3;
            this.description = "Correct the APB configuration length";
        }

        private byte[] ConvertToV13(string value)
        {
            byte[] oldConfig = Util.HexStringToByteArray(value);
            byte[] newConfig = new byte[Math.Max(oldConfig.Length, EnableByteIndex + 1)];
            oldConfig.CopyTo(newConfig, 0);
            // Index 4 is the byte right after the four period bytes. The old value ends in the
            // enable and sliding flags as one byte, so this sets both the PACS and CSN checks; a
            // shorter old value is extended so that this byte exists.
            newConfig[EnableByteIndex] = 3; //0b00000011 - Enable both PACS and CSN apb checks
            return newConfig;
        }

        #region IConfigCompatibility Members

        public bool Matches(string OID, Release targetRelease)
        {
            return OID == CompatibleOid && targetRelease >= CompatibleRelease;
        }

        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            List<ConfigurationItem> replacements = new List<ConfigurationItem>();

            // The new value is built before the old entry's description is changed, and it keeps
            // the old byte length unless that is too short for the enable byte.
            byte[] newConfig = ConvertToV13(entry.Value);

            if (keepOldEntry)
            {
                entry.Description += " - v1.2 version (deprecated)";
                replacements.Add(entry);
            }
            // When the old entry is kept, the new item takes its already suffixed description.
            replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_APB_CONFIGURATION, Util.ByteArrayToHexString(newConfig), entry.Description));

            return replacements;
        }

        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {
            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();
            byte[] newConfig = ConvertToV13(entry.Value);
            if (keepOldEntry)
            {
                entry.DisplayName += " - v1.2 version (deprecated)";
                replacements.Add(entry);
            }
            // When the old entry is kept, the new entry takes its already suffixed display name.
            replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_APB_CONFIGURATION, Util.ByteArrayToHexString(newConfig), entry.DisplayName, false, false, string.Empty, string.Empty));            
            return replacements;
        }

        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            return Process(entry, targetRelease, false);
        }
        #endregion
    }
}
